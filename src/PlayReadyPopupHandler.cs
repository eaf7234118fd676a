/*
 * Prepares and runs the pre-level popup that opens with a Level object. OnEnterPopup first
 * rewrites that level's special-piece, sinker, blocker and blocker-info arrays to fixed lengths,
 * then fills the title, star, mission and best-score displays from it. Booster slots are locked by
 * ResetBoosterItem, then refilled by ArrangeBoosterItem, either at once or after the coach-mark
 * tween that ShowTutorial plays on a newly reached booster level. The IsAvailableRewardVideo
 * setter swaps between the plain play button and the reward-plus-play group. A completed video ad
 * marks one booster slot as a free reward and opens RewardPopup, which credits the wallet.
 */
using UnityEngine;
using System.Collections.Generic;

using Holoville.HOTween;
using Firebase.Analytics;

using PriveLio;
using Data;

public class PlayReadyPopupHandler : MonoBehaviour, IPopupWnd
{
    public Camera cam;

    public tk2dTextMesh title;
    public tk2dTextMesh bestScore;

    public GameObject[] stars;
    public GameObject[] missions;
    private tk2dSprite[] missionIcons;
    private tk2dTextMesh[] missionTexts;

    public BoosterItem[] items;

    public GameObject tutorialRoot;
    public GameObject tutorial;
    public tk2dTextMesh msg;
    public GameObject itemMask;
    public GameObject playButtonOnly;
    public GameObject hand;
    public GameObject episodeReward;

    public GameObject rewardAndPlay;

    /// <summary>
    /// Set while a coach mark is shown and during OnClickPlay; OnEscape does nothing while it is
    /// true.
    /// </summary>
    private bool isLocked = false;

    /// <summary>
    /// Every assignment, even of an unchanged value, re-runs InvalidateRewardVideoActive, so the
    /// button swap and its analytics event happen on each set.
    /// </summary>
    private bool IsAvailableRewardVideo
    {
        get
        {
            return this.isAvailableRewardVideo;
        }

        set
        {
            this.isAvailableRewardVideo = value;
            this.InvalidateRewardVideoActive();
        }
    }
    
    private bool isAvailableRewardVideo = false;
    private bool isShownVideoAd = false;


    /// <summary>
    /// Caches each mission slot's icon sprite and text mesh by child name, so every entry in
    /// missions needs children named Icon and Text. The caches keep the same indexes that
    /// SetMissionInfo writes to.
    /// </summary>
    private void Awake()
    {
        Director.InspectPublicField(this);

        int length = this.missions.Length;
        this.missionIcons = new tk2dSprite[length];
        this.missionTexts = new tk2dTextMesh[length];

        for (int i = 0; i < length; ++i)
        {
            this.missionIcons[i] = this.missions[i].transform.Find("Icon").GetComponent<tk2dSprite>();
            this.missionTexts[i] = this.missions[i].transform.Find("Text").GetComponent<tk2dTextMesh>();
        }
    }

    public void DoDataExchange()
    {
    }

    /// <summary>
    /// The Level is changed in place, and ArrangeMission reads the reshaped blockers, sinkers and
    /// specialPieces arrays, so these normalization steps must run before it.
    /// </summary>
    public void OnEnterPopup(object param)
    {
        // 파라메터는 레벨 데이터다.
        PriveLio.Diagnostics.Debugger.Assert(param is Level, "PlayReadyPopupHandler.OnEnterPopup : Param is wrong.");

        Level level = (Level)param;

        this.episodeReward.SetActive(false);
        Episode episodeInfo = DataContainer<Root>.Data.GetEpisode(DataContainer<Root>.Data.currentTheme, level);
        int maxLevelGlobalIndex = episodeInfo.levels.Count - 1;

        // The reward marker appears only for the last level in the episode's list, and only while
        // that episode's reward has not been collected; the list must hold at least one level.
        if (level == episodeInfo.levels[maxLevelGlobalIndex] &&
            episodeInfo.record.GainedReward == false)
        {
            this.episodeReward.SetActive(true);
        }

        // 특수 조각 배열 초기화
        int[] levelSpecialPieces = level.specialPieces;
        // Pads or truncates to one entry per special piece. For a collect-booster level the old
        // values are copied; otherwise the read source is the new zeroed array, so every entry
        // ends up 0.
        level.specialPieces = new int[(int)SJ_COMBINE_TYPE.END];
        if (!level.isCollectBoosterGame)
        {
            levelSpecialPieces = level.specialPieces;
        }

        for (int i = 0; i < (int)SJ_COMBINE_TYPE.END; ++i)
        {
            if (i < levelSpecialPieces.Length)
            {
                level.specialPieces[i] = levelSpecialPieces[i];
            }
            else
            {
                level.specialPieces[i] = 0;
            }
        }

        // 이전 sinkerType 2개 배열에서 길이 6의 배열로 변경
        // 초기화
        int[] levelSinkers = new int[6];

        // Copies the stored sinker counts into the six-slot buffer; a stored array longer than six
        // entries would throw.
        if (level.sinkers != null)
        {
            for (int i = 0, len = level.sinkers.Length; i < len; ++i)
            {
                levelSinkers[i] = level.sinkers[i];
            }
        }

        // key value 조합으로 값 대입
        level.sinkers = new int[6];

        // Nonzero single-field values override the first two slots. Example: sinkers {0, 3},
        // sinker1 2 and sinker2 0 give {2, 3, 0, 0, 0, 0}.
        if (level.sinker1 != 0)
        {
            levelSinkers[0] = level.sinker1;
        }

        if (level.sinker2 != 0)
        {
            levelSinkers[1] = level.sinker2;
        }

        for (int i = 0, len = 6; i < len; ++i)
        {
            level.sinkers[i] = levelSinkers[i];
        }

        int[] levelBlockerCount = new int[(int)BLOCKER_TYPE.END];

        // Blocker counts are widened to one entry per blocker type; more stored entries would
        // throw.
        if (level.blockers != null)
        {
            for (int i = 0, len = level.blockers.Length; i < len; ++i)
            {
                levelBlockerCount[i] = level.blockers[i];
            }
        }
        
        level.blockers = levelBlockerCount;

        // IseffectAbsorber를 가지고 있던 레벨들 변경 
        ImpressionInfo[] impressionInfos = new ImpressionInfo[(int)BLOCKER_TYPE.END];

        // Every blocker type starts with a new default ImpressionInfo, so a missing or short
        // stored array still leaves an object in each slot.
        for (int i = 0, len = (int)BLOCKER_TYPE.END; i < len; ++i)
        {
            impressionInfos[i] = new ImpressionInfo();
        }

        // Stored entries replace the defaults by index; entries beyond the blocker type count are
        // dropped.
        if (level.blockerInfos != null)
        {
            for (int i = 0, len = (int)BLOCKER_TYPE.END; i < len; ++i)
            {
                if (i < level.blockerInfos.Length)
                {
                    impressionInfos[i] = level.blockerInfos[i];
                }
            }
        }

        level.blockerInfos = impressionInfos;

        // IseffectAbsorber 처리
        if (level.effectAbsorberEnable)
        {
            // The legacy effect-absorber fields are moved into the info for blocker index 0.
            level.blockerInfos[0].enable               = true;
            level.blockerInfos[0].interval             = level.effectAbsorberGenerateInterval;
            level.blockerInfos[0].minCount             = level.effectAbsorberMinNumber;
            level.blockerInfos[0].maxCount             = level.effectAbsorberMaxNumber;
            level.blockerInfos[0].spawnCount           = level.effectAbsorberGenerateCount;

            // Resetting the legacy fields to these defaults stops the move, and the overwrite of
            // index 0, from running again when the same Level enters this popup later.
            level.effectAbsorberEnable              = false;
            level.effectAbsorberGenerateInterval    = 0;
            level.effectAbsorberMinNumber           = 1;
            level.effectAbsorberMaxNumber           = 1;
            level.effectAbsorberGenerateCount       = 0;
        }

        // 타이틀.
        this.title.text = string.Format("LEVEL {0}", level.GlobalIndex);
        this.title.Commit();

        // 하트.
        for (int index = 0; index < this.stars.Length; index++)
        {
            // Shows the first Grade stars: with Grade 2 and three star objects, indices 0 and 1
            // are active and index 2 is hidden.
            this.stars[index].SetActive(index < level.record.Grade);
        }

        // 미션.
        this.ArrangeMission(level);

        // 최고 점수.
        this.bestScore.text = string.Format("Best Score: {0:#,###0}", level.record.Score);
        // The format pattern groups thousands and keeps one digit for zero: 1234567 shows as
        // 1,234,567 and 0 as 0.
        this.bestScore.Commit();

        // 튜토리얼 비활성화.
        this.tutorialRoot.SetActive(false);

        // 아이템 설정
        this.ResetBoosterItem();
        // ShowTutorial must check the unlock flags before ArrangeBoosterItem sets them, because a
        // coach mark needs its flag still false. The reward-video setter runs after it, so its
        // button choice overrides the play-button state that ShowTutorial sets.
        this.ShowTutorial(level.GlobalIndex);

        // 리워드 비디오 버튼 활성
        this.IsAvailableRewardVideo = this.IsAvailableRewardVideoAds(level);

        BMSoundHelper.Play("popup");
    }

    public void OnLeavePopup()
    {
    }

    /// <summary>
    /// Escape is ignored while isLocked is set; otherwise the popup closes with READY_RESULT.CLOSE.
    /// </summary>
    void OnEscape()
    {
        if (this.isLocked)
        {
            return;
        }

        Scene.ClosePopup("PlayReadyPopup", READY_RESULT.CLOSE);
    }

    void OnClickClose(tk2dUIItem item)
    {
        BMSoundHelper.Play("button_click");
        Scene.ClosePopup("PlayReadyPopup", READY_RESULT.CLOSE);
    }

    /// <summary>
    /// Clears every item reservation, then, for each slot toggled on, spends one of that item from
    /// the wallet and reserves it for the level. The wallet key is the lower-cased type name, so
    /// BOMB_LOLLIPOP is spent as bomb_lollipop, the same key that ShowTutorial grants. The wallet
    /// is saved once, after the loop and before the popup closes with READY_RESULT.PLAY.
    /// </summary>
    void OnClickPlay(tk2dUIItem item)
    {
        Scene.Lock();
        isLocked = true;

        GameManager.EquipItems(false, false, false); // 아이템 발동하지 않음.

        for (int i = 0; i < this.items.Length; ++i)
        {
            if (this.items[i].isOn)
            {
                string itemID = this.items[i].type.ToString();
                Wallet.Use(itemID.ToLower(), 1);

                // 아이템 발동 예약.
                GameManager.EquipItems(this.items[i].type, true);
            }
        }

        Wallet.Save();

        Scene.Unlock();
        isLocked = false;
        Scene.ClosePopup("PlayReadyPopup", READY_RESULT.PLAY);
        BMSoundHelper.Play("ice_crush_click");
    }

    /// <summary>
    /// Fills mission slots in this fixed order: one slot for each active goal flag, and one for
    /// each positive count in the per-type arrays. The filled slots are then laid out.
    /// SetMissionInfo writes the slot at missionCount and advances it, so the total number of goals
    /// must not exceed the length of missions.
    /// </summary>
    private void ArrangeMission(Level level)
    {
        PriveLio.Diagnostics.Debugger.Assert(level != null, "PlayReadyPopupHandler.ArrangeMission : Level is null.");

        int missionCount = 0;

        if (level.isClearUnderLayerGame)
        {
            SetMissionInfo(ref missionCount, "obstacle_bgice_01", level.backlayersCount.ToString(), 0.55f);
        }

        if (level.isClearIncreaserGame) // 눈사람 보너스.
        {
            SetMissionInfo(ref missionCount, "obstacle_snowman", level.SnowmanCount.ToString(), 0.7f);
        }

        if (level.isClearBlockerGame)
        {
            // Adds a slot for each blocker type with a positive target; the array index is cast to
            // BLOCKER_TYPE to pick the sprite.
            for (int i = 0; i < level.blockers.Length; ++i)
            {
                if (level.blockers[i]<=0)
                    continue;

                SetMissionInfo(ref missionCount, MissionHelper.GetBlockerSpriteName((BLOCKER_TYPE)i), level.blockers[i].ToString(), 0.7f);
            }

        }

        if (level.isClearCageGame)
        {
            SetMissionInfo(ref missionCount, "wire_cage", level.CageCount.ToString(), 0.55f);
        }

        if (level.isClearFixedMultiBlocker)
        {
            SetMissionInfo(ref missionCount, "obstacle_snow_01", level.fixedMultiBlockerTargetCount.ToString(), 0.7f);
        }

        if (level.isClearColorMatchBlocker)
        {
            SetMissionInfo(ref missionCount, "icon_goal_gum", level.ColorMatchblockerCount.ToString(), 0.85f);
        }

        if (level.isClearMoveBombGame)
        {
            SetMissionInfo(ref missionCount, "icon_goal_tb", level.MoveBombCount.ToString(), 0.85f);
        }

        if (level.isClearRandomChangerGame)
        {
            SetMissionInfo(ref missionCount, "icon_goal_mhat", level.RandomChangerCount.ToString(), 0.85f);
        }
        

        // NormalBlock.
        if (level.isClearNormalBlockGame)
        {
            for (int jewelIndex = 0; jewelIndex < level.numToGet.Length; jewelIndex++)
            {
                if (level.numToGet[jewelIndex]<=0)
                    continue;

                SetMissionInfo(ref missionCount, MissionHelper.GetJewelSpriteName(jewelIndex), level.numToGet[jewelIndex].ToString(), 0.7f);
            }
        }

        if (level.isCollectSinkerGame)
        {
            for (int i = 0; i < level.sinkers.Length; ++i)
            {
                if (level.sinkers[i] <= 0) 
                    continue;
                SetMissionInfo(ref missionCount, MissionHelper.GetTreasureSpriteName((TREASURE_TYPE)i), level.sinkers[i].ToString(), 0.7f);
            }
        }

        if (level.isCollectBoosterGame)
        {
            for (int i = 0; i < level.specialPieces.Length; ++i)
            {
                if (level.specialPieces[i] <= 0)
                    continue;

                float scale = 0.85f;
                // The rainbow piece uses a smaller icon scale than the others.
                if (i == (int)SJ_COMBINE_TYPE.Rainbow)
                    scale = 0.7f;

                SetMissionInfo(ref missionCount,
                                MissionHelper.GetSpecialJewelSpriteName((SJ_COMBINE_TYPE)i, null, -1),
                                level.specialPieces[i].ToString(),scale);

            }
        }

        if (level.isClearClimberGame)
        {
            SetMissionInfo(ref missionCount, "icon_goal_marsh", level.climberTargetCount.ToString(), 0.85f);
        }

        if ( level.iscaveBossGame )
        {
            SetMissionInfo(ref missionCount, "mission_yeti", level.cavebossHealth.ToString(), 0.7f);
        }
        
        if ( level.isClearBigBlokcerGame )
        {
            SetMissionInfo(ref missionCount, "icon_goal_icecreamcake", level.CakeCount.ToString(), 0.85f);
        }
        
        if ( level.isClearChameleonGame )
        {
            SetMissionInfo(ref missionCount, "icon_goal_ch", level.chameleonTargetCount.ToString(), 0.85f);
        }

        if(level.isClearMultiColorBlocker)
        {
            // The colour-pie icon name carries the number of colours with nonzero probability, for
            // example icon_goal_colorpie5 when five colours remain.
            int colorCount = GetColorCount(level);

            PriveLio.Diagnostics.Debugger.Assert(colorCount >= 5, "colorpie error - lv : " + level.GlobalIndex);
            SetMissionInfo(ref missionCount, "icon_goal_colorpie" + colorCount.ToString(), level.multiColorBlockerTargetCount.ToString(), 0.85f);
        }

        MissionHelper.SetMissionPosition(this.missions, missionCount, 2.4f);
    }

    /// <summary>
    /// Counts the colours whose probability is nonzero. The easy table applies in the weekday quest
    /// scene after more than one quest failure, or on the world map after more than four straight
    /// failures or once the level is cleared; if the easy table is null, the normal one is used. In
    /// every other case the normal table applies. With no table, the default six entries of 20 give
    /// 6.
    /// </summary>
    int GetColorCount(Level level)
    {
        var pb = new List<int> { 20, 20, 20, 20, 20, 20 };
        if ((Scene.CurrentScene().Equals("WeekdaysQuestScene") == true && QuestHelper.GetWeekdaysQuestFailCount() > 1) ||
            (Scene.CurrentScene().Equals("WorldScene") == true && (level.StraightFailCount > 4 || level.record.Cleared == true)))
        {
            if (level.easyProbability != null)
            {
                pb = new List<int>(level.easyProbability);
            }
            else if (level.normalProbability != null)
            {
                pb = new List<int>(level.normalProbability);
            }
        }
        else
        {
            if (level.normalProbability != null)
            {
                pb = new List<int>(level.normalProbability);
            }
        }

        // Stepping i back after RemoveAt rechecks the element that slid into the freed position,
        // so adjacent zeros are all removed: {20, 0, 0, 20, 20, 20, 20} leaves five entries.
        for(int i =0; i < pb.Count;++i)
            if(pb[i] == 0)
                pb.RemoveAt(i--);

        return pb.Count;
    }

    /// <summary>
    /// Writes the icon scale, sprite and text of the next free slot, then advances the counter
    /// passed by reference.
    /// </summary>
    private void SetMissionInfo(ref int missionCount, string spriteName, string missionText,float scale)
    {
        missionIcons[missionCount].gameObject.transform.localScale = Vector3.one * scale;
        this.missionIcons[missionCount].spriteName = spriteName;
        this.missionTexts[missionCount].text = missionText;
        this.missionTexts[missionCount].Commit();
        missionCount++;

    }

    /**
     * 부스터 아이템 설정
    */
    private void ResetBoosterItem()
    {
        // Turns off every slot's UI, marks it unavailable and renames it item_lock, so no slot
        // shows a booster until ArrangeBoosterItem runs.
        for(int i = 0, len = this.items.Length ; i < len ; i++)
        {
            this.items[i].SetUI(false);
            this.items[i].UpdateBooster(false);
            this.items[i].gameObject.name = "item_lock";
        }
    }

    /// <summary>
    /// Fills slots from index 0 in this order: bomb lollipop above level 22, rainbow above 19,
    /// extra move above 9; the rest stay locked. Level 21 gives slot 0 rainbow and slot 1 extra
    /// move, with slot 2 locked; level 5 leaves every slot locked. Each unlock flag that is still
    /// false is set and the game data saved at once. Levels above 22 need at least three slots.
    /// </summary>
    public void ArrangeBoosterItem(int levelNum)
    {
        int itemCount = 0;
        
        if(levelNum > 22)
        {
            this.items[itemCount].gameObject.name = "item_bomb_lollipop";
            this.items[itemCount].type = BOOST_ITEM_TYPE.BOMB_LOLLIPOP;
            ++itemCount;
            if (DataContainer<Root>.Data.gameData.record.BombLollipopUnlocked == false)
            {
                DataContainer<Root>.Data.gameData.record.BombLollipopUnlocked = true;
                DataContainer<Root>.Data.gameData.SaveContext();
            }
        }
        if(levelNum > 19)
        {
            this.items[itemCount].gameObject.name = "item_rainbow";
            this.items[itemCount].type = BOOST_ITEM_TYPE.RAINBOW;
            ++itemCount;

            if (DataContainer<Root>.Data.gameData.record.RainbowUnlocked == false)
            {
                DataContainer<Root>.Data.gameData.record.RainbowUnlocked = true;
                DataContainer<Root>.Data.gameData.SaveContext();
            }
        }

        if(levelNum > 9)
        {
            this.items[itemCount].gameObject.name = "item_extra_move";
            this.items[itemCount].type = BOOST_ITEM_TYPE.EXTRA_MOVE;
            ++itemCount;

            if (DataContainer<Root>.Data.gameData.record.ExtraMoveUnlocked == false)
            {
                DataContainer<Root>.Data.gameData.record.ExtraMoveUnlocked = true;
                DataContainer<Root>.Data.gameData.SaveContext();
            }
        }

        // Every slot starts with its UI off; the filled slots are made available and the rest go
        // back to the locked state.
        for (int i = 0, len = this.items.Length ; i < len; i++)
        {
            this.items[i].SetUI(false);
            if(i < itemCount)
            {
                this.items[i].UpdateBooster(true);
            }
            else
            {
                this.items[i].UpdateBooster(false);
                this.items[i].gameObject.name = "item_lock";
            }
        }
    }

    /// <summary>
    /// A coach mark is shown only when the level is exactly 10, 20 or 23 and the matching booster
    /// flag is still false. It sets that flag, grants four of that booster with the source tutorial
    /// and sets the message. At most one branch can match a given stage.
    /// </summary>
    private void ShowTutorial(int stage)
    {
        this.itemMask.SetActive(false);
        this.hand.SetActive(false);

        bool showCoachMark = false;

        if(DataContainer<Root>.Data.gameData.record.ExtraMoveUnlocked == false && stage == 10)
        {
            showCoachMark = true;
            DataContainer<Root>.Data.gameData.record.ExtraMoveUnlocked = true;
            Wallet.Gain("extra_move", 4, "tutorial");
            this.msg.text = "Do you need more number of moves?\nTouch here to get 5 more chances!";
        }
        else if(DataContainer<Root>.Data.gameData.record.RainbowUnlocked == false && stage == 20)
        {
            showCoachMark = true;
            DataContainer<Root>.Data.gameData.record.RainbowUnlocked = true;
            Wallet.Gain("rainbow", 4, "tutorial");
            this.msg.text = "Is it difficult for you?\nTouch here to get Rainbow Lollipop";
        }
        else if(DataContainer<Root>.Data.gameData.record.BombLollipopUnlocked == false && stage == 23)
        {
            showCoachMark = true;
            DataContainer<Root>.Data.gameData.record.BombLollipopUnlocked = true;
            Wallet.Gain("bomb_lollipop", 4, "tutorial");
            this.msg.text = "Is it difficult for you?\nTouch here to get a Bomb Lollipop";
        }
        
        // The flag and the grant are saved before the animation starts, and the scene stays locked
        // until the tween finishes.
        if(showCoachMark == true)
        {
            DataContainer<Root>.Data.gameData.SaveContext();
            Wallet.Save();

            this.msg.Commit();
            
            this.isLocked = true;
            Scene.Lock();
			
			this.tutorialRoot.SetActive(true);
            // The panel starts to the left, at x -20, and slides to x 0 over 0.5 seconds after a
            // 0.5-second delay.
            this.tutorial.transform.localPosition = new Vector3(-20f, 5.0f, -10f);

            this.playButtonOnly.SetActive(true);
            this.rewardAndPlay.SetActive(false);
            this.playButtonOnly.transform.localPosition = new Vector3(0, -5.75f, -1.0f);
            Vector3 destPos = new Vector3(0, 5.0f, -10f);

            // On completion, input is unlocked, the mask and hand appear, and the hand bobs 0.2 up
            // and back without end, relative to where it stands. Only then are the slots filled,
            // which puts the booster being taught in slot 0.
            Sequence seq = new Sequence(new SequenceParms().OnComplete(()=>
            {
                Scene.Unlock();
                this.itemMask.SetActive(true);
                this.hand.SetActive(true);
                HOTween.To(this.hand.transform, 0.3f, new TweenParms().Prop("localPosition", new Vector3(0f, 0.2f, 0f), true).Loops(-1, LoopType.Yoyo));
                ArrangeBoosterItem(stage);
            }));

            seq.Insert(0.5f, HOTween.To(this.tutorial.transform, 0.5f, new TweenParms().Prop("localPosition", destPos)));

            seq.Play();
        }
        else
        {
            // With no coach mark, the slots are filled right away.
            ArrangeBoosterItem(stage);
        }
    }

    /// <summary>
    /// Stops the hand's endless bob before hiding it, moves the play button to a different depth
    /// and forwards the tap to slot 0. At stages 10, 20 and 23, ArrangeBoosterItem puts the booster
    /// just unlocked in slot 0: extra move, rainbow and bomb lollipop.
    /// </summary>
    private void OnClickMask(tk2dUIItem item)
    {
        HOTween.Kill(this.hand.transform);
        this.hand.SetActive(false);
        this.itemMask.SetActive(false);
        this.playButtonOnly.transform.localPosition = new Vector3(0, -5.75f, -15.0f);
        this.items[0].OnClickButton(item);
    }

    /// <summary>
    /// Shows either the reward-plus-play group or the play button alone, and logs the shown or
    /// hidden state to both analytics services with the zone PlayReadyPopup.
    /// </summary>
    private void InvalidateRewardVideoActive()
    {
        if(this.isAvailableRewardVideo == true)
        {
            this.playButtonOnly.SetActive(false);
            this.rewardAndPlay.SetActive(true);

            DWATTHelper.logEvent("ShowRewardButton", "PlayReadyPopup");
            Firebase.Analytics.FirebaseAnalytics.LogEvent("ShowRewardButton", new Parameter("zone", "PlayReadyPopup"));
        }
        else
        {
            this.playButtonOnly.SetActive(true);
            this.rewardAndPlay.SetActive(false);

            DWATTHelper.logEvent("HideRewardButton", "PlayReadyPopup");
            Firebase.Analytics.FirebaseAnalytics.LogEvent("HideRewardButton", new Parameter("zone", "PlayReadyPopup"));
        }
    }

    /// <summary>
    /// The reward button needs a network connection and a video the ad manager can show. The player
    /// must also have at least one straight failure on this level while it is the most recently
    /// played one, and at least one booster unlocked.
    /// </summary>
    private bool IsAvailableRewardVideoAds(Level level)
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            return false;
        }

        if (PriveLio.Context.AdManager.IsPossibleToShowVideo() == false)
        {
            return false;
        }

        if(level.StraightFailCount > 0 &&
            DataContainer<Root>.Data.gameData.record.RecentPlayedLevel == level.GlobalIndex)
        {
            if(DataContainer<Root>.Data.gameData.record.BombLollipopUnlocked == true || 
            DataContainer<Root>.Data.gameData.record.RainbowUnlocked == true || 
            DataContainer<Root>.Data.gameData.record.ExtraMoveUnlocked == true)
            {
                return true;
            }

        }
        return false;
    }

    private void OnClickRewardVideoButton()
    {
        this.ShowVideoAd();
    }

    /**
     * 광고 관련
     */
    private void ShowVideoAd()
    {
        // Without a connection, a notice popup is shown and no ad is requested.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Scene.ShowPopup("NoticePopup", NOTICEPOPUP_TYPE.CONNECTION_FAIL);
            return;
        }

        this.isShownVideoAd = true;
        // The scene stays locked for the whole ad; the callback unlocks it whether or not the ad
        // completes.
        Scene.Lock();
        PriveLio.Context.AdManager.ShowVideo("PlayReadyPopup", (bool result) =>
        {
            if (result)
            {
                // On success one slot is drawn and RewardPopup credits one of that booster to the
                // wallet. The slot is switched on and flagged as a reward, and the reward button
                // stays hidden until the popup is entered again.
                int itemIndex = this.GetRewardBoosterIndex();
                // ArrangeBoosterItem puts the highest unlocked booster in slot 0, so the reward is
                // the type of the booster in the chosen slot, not the slot's index.
                PriveLio.Diagnostics.Debugger.Assert(itemIndex != -1, "PlayReadyPopup::Reward item index is wrong");

                Debug.Log("pickIndex : " + itemIndex);
                REWARD_ITEM_TYPE type = this.GetRewardItemTypeByIndex((int)this.items[itemIndex].type);


                var item = new RewardItem() { Count = 1, Title = "Free Booster", Description = "Thanks for watching the ad!\nThis will help you to win!", Type = type, From = "RewardAds" };
                Scene.ShowPopup("RewardPopup", item);

                this.items[itemIndex].UpdateBooster(true);
                this.items[itemIndex].SetUI(true);
                this.items[itemIndex].SetRewardBooster();

                this.IsAvailableRewardVideo = false;
            }

            Scene.Unlock();
            this.isShownVideoAd = false;

        });
    }
    
    /// <summary>
    /// Draws a slot by checking which slots are open. If slots 1 and 2 are both closed, slot 0 is
    /// returned; if only slot 2 is closed, slots 0 and 1 split 50/50; otherwise slots 0, 1 and 2
    /// get 50, 30 and 20 percent. Random.Range(0, 100) yields 0 to 99, so a draw of 65 in the last
    /// case gives slot 1.
    /// </summary>
    private int GetRewardBoosterIndex()
    {
        bool isOnBomblollipop = this.items[2].IsOpened();
        bool isOnRainbow = this.items[1].IsOpened();
        bool isFirst = true;

        int pickIndex = 0;
        int resultIndex = -1;


        if (isOnBomblollipop == false && isOnRainbow == false)
        {
            PriveLio.Diagnostics.Debugger.Assert(this.items[0].IsOpened() == isFirst, "GetRewardBoosterIndex _ All items are locked");
            resultIndex = 0;
        }
        else if (isOnBomblollipop == false)
        {
            pickIndex = UnityEngine.Random.Range(0, 100);
            {
                if (pickIndex < 50)
                {
                    resultIndex = 0;
                }
                else if (pickIndex < 100)
                {
                    resultIndex = 1;
                }
            }
        }
        else
        {
            pickIndex = UnityEngine.Random.Range(0, 100);
            {
                if (pickIndex < 50)
                {
                    resultIndex = 0;
                }
                else if (pickIndex < 80)
                {
                    resultIndex = 1;
                }
                else if (pickIndex < 100)
                {
                    resultIndex = 2;
                }
            }
        }
        
        return resultIndex;
    }

    /// <summary>
    /// The caller passes the integer value of a slot's BOOST_ITEM_TYPE. Values 0, 1 and 2 map to
    /// bomb lollipop, rainbow and extra move; any other value asserts and falls back to rainbow.
    /// </summary>
    private REWARD_ITEM_TYPE GetRewardItemTypeByIndex(int index)
    {
        switch (index)
        {
            case 0:
                return REWARD_ITEM_TYPE.BOMB_LOLLIPOP;

            case 1:
                return REWARD_ITEM_TYPE.RAINBOW;

            case 2:
                return REWARD_ITEM_TYPE.EXTRA_MOVE;

            default:
                PriveLio.Diagnostics.Debugger.Assert(false, "GetRewardItemTypeByIndex InvalidIndex");
                return REWARD_ITEM_TYPE.RAINBOW;
        }
    }
}
