/*
 * Runs the continue offer shown when a level is failed. On entry it subscribes to wallet changes,
 * starts a 15-second on-screen countdown, shows the coin balance, titles the popup by the
 * game-over reason, lists each level goal with its remaining count, and lays out the buttons
 * depending on whether a reward video can be offered. The player can pay 30 coins, watch a video
 * or quit. Paying or a successful video calls GameManager.EquipItems and closes with CONTINUE;
 * quitting or escape closes with CLOSE. The closedPopup flag makes sure only one close path is
 * taken. Every frame, UpdateCoin eases the displayed balance toward currentCoin.
 */
using UnityEngine;
using System.Collections;
using PriveLio;
using PriveLio.Diagnostics;
using BMCommon;
using System;
using Firebase.Analytics;

public class ContinuePopupHandler : MonoBehaviour,IPopupWnd {
    public tk2dTextMesh title;
    public GameObject[] missions;
    public tk2dTextMesh coin;
    public tk2dTextMesh timerText;
    public GameObject continueButton;
    public GameObject videoAdButton;

    /// <summary>
    /// Seconds shown in timerText. CoTimer counts it down to zero for display only; nothing in this
    /// class acts when it reaches zero.
    /// </summary>
    int timer = 15;
    readonly int continuePrice = 30;

    /// <summary>
    /// Sum of the numbers passed to SetMissionInfo by ArrangeMission, read by
    /// GetRewardVideoAdsProbability.
    /// </summary>
    private int totalTargetCount;
    /// <summary>
    /// True while an ad is playing, so a second tap cannot request another video.
    /// </summary>
    private bool isShownVideoAd;

    private tk2dSprite[] missionIcons;
    private tk2dTextMesh[] missionTexts;
    private GameObject[] missionCompleteIcons;

    tk2dTextWrap<int> txCurrentCoin;

    int currentCoin;

    /// <summary>
    /// Set once any close path is chosen and reset on each entry; every handler returns early while
    /// it is set.
    /// </summary>
    bool closedPopup = false;

    void Awake() {
        Director.InspectPublicField(this);

        // Caches the Icon, Text and CompleteIcon children of each mission slot, so every missions
        // entry must have all three.
        int count = missions.Length;
        missionIcons = new tk2dSprite[count];
        missionTexts = new tk2dTextMesh[count];
        missionCompleteIcons = new GameObject[count];
        for (int n = 0; n < count; ++n) {
            missionIcons[n] = missions[n].transform.Find("Icon").GetComponent<tk2dSprite>();
            missionTexts[n] = missions[n].transform.Find("Text").GetComponent<tk2dTextMesh>();
            missionCompleteIcons[n] = missions[n].transform.Find("CompleteIcon").gameObject;
        }

        // Formats the displayed balance with thousands separators, e.g. 12345 becomes "12,345".
        txCurrentCoin = new tk2dTextWrap<int>(coin, currentCoin);
        txCurrentCoin.SetCustomConverter((int val) => {
            return string.Format("{0:#,###0}", val);
        });
    }

    void Update() {
        UpdateCoin();
    }

    void SetCurrentCoin() {
        currentCoin = Wallet.GetItemCount( "coin" );
    }

    public void DoDataExchange() {

    }

    public void OnEnterPopup(object param) {
        Debugger.Assert(param is Level, "ContinuePopupHandler.OnEnterPopup : Param is wrong.");

        // Removed again in OnLeavePopup, so entry and leave must be paired or the handler is added
        // twice.
        Wallet.itemChangedCallback += OnChangedItem;

		this.timer = 15;
		this.timerText.text = this.timer.ToString();
		this.timerText.Commit();

		StartCoroutine( CoTimer() );

		Level level = (Level)param;

        // Target and display start equal, so the balance does not animate on entry.
        currentCoin = Wallet.GetItemCount("coin");
        txCurrentCoin.Value = Wallet.GetItemCount("coin");
		title.text = GetTitleByFailReason( JMFUtils.GM.GameoverReason );
		title.Commit();

		ArrangeMission(level);

        BMSoundHelper.Play("outofmove", false, 1f);

        closedPopup = false;

        SetButton();
    }

    public void OnLeavePopup() {
        Wallet.itemChangedCallback -= OnChangedItem;
    }

    void OnEscape() {
        if (closedPopup == true) {
            return;
        }
        
        closedPopup = true;

        Scene.ClosePopup("ContinuePopup", CONTINUE_RESULT.CLOSE);
    }

    IEnumerator CoTimer() {
		while( this.timer > 0 ) {
			yield return new WaitForSeconds( 1f );
			-- this.timer;
			
			this.timerText.text = this.timer.ToString();
			this.timerText.Commit();
		}
	}

    void OnChangedItem( InventoryItem item, int count ) {
      
    }

    void OnClickContinue(tk2dUIItem item) {
        if (closedPopup == true) {
            return;
        }

        // If coins are short, the store opens and its close callback refreshes currentCoin so
        // UpdateCoin animates any purchase; this popup stays open. Otherwise 30 coins are spent
        // and saved, the display counts down, and the close is delayed one second through Invoke
        // so the coin sound and animation can play.
        if (Wallet.GetItemCount("coin") < this.continuePrice) {
            Scene.ShowPopup("StorePopup", null, param => {
                SetCurrentCoin();
            });
        } else {
            Wallet.Use("coin", this.continuePrice);
            Wallet.Save();

            SetCurrentCoin();
            GameManager.EquipItems(false, true, false);

            BMSoundHelper.Play("coin", false, 1f);

            closedPopup = true;
            Invoke("ClosePopup", 1f);
        }

        BMSoundHelper.Play("button_click");
    }

    void ClosePopup() {
        Scene.ClosePopup("ContinuePopup", CONTINUE_RESULT.CONTINUE);
    }

    void OnClickQuit(tk2dUIItem item) {
        if (closedPopup == true) {
            return;
        }

        closedPopup = true;

        BMSoundHelper.Play("button_click");
        Scene.ClosePopup("ContinuePopup", CONTINUE_RESULT.CLOSE);
    }

    void OnClickRewardVideoButton(tk2dUIItem button) {
        if (isShownVideoAd || closedPopup) {
            return;
        }

        BMSoundHelper.Play("button_click");
        ShowVideoAd();
    }

    /// <summary>
    /// Each frame the display moves a tenth of the remaining gap, but at least one coin. Example:
    /// display 100, target 70 gives a delta of -3, so 97. A gap of 5 gives -0.5, which is raised to
    /// -1, so the display always reaches the target.
    /// </summary>
    void UpdateCoin() {
        if (txCurrentCoin.Value != currentCoin) {
            float delta = (currentCoin - txCurrentCoin.Value) * 0.1f;
            if (Mathf.Abs(delta) < 1f) {
                delta = Mathf.Sign(delta);
            }
            txCurrentCoin.Value += (int)delta;
        }
    }

    /// <summary>
    /// Fills mission slots in a fixed order, one per active goal, each showing a remaining count or
    /// a complete icon. SetMissionInfo indexes the slot arrays directly, so the number of active
    /// goals must not exceed missions.Length.
    /// </summary>
    void ArrangeMission(Level level) {
        Debugger.Assert(level != null, "PlayReadyPopupHandler.ArrangeMission : Level is null.");

        int missionCount = 0;

        totalTargetCount = 0;


        if (level.isClearUnderLayerGame == true) {
            SetMissionInfo(ref missionCount, "obstacle_bgice_01", JMFUtils.GM.ShadedCount.ToString(), JMFUtils.GM.ShadedCount <= 0);
        }

        if (level.isClearIncreaserGame == true) {
            SetMissionInfo(ref missionCount, "obstacle_snowman", SnowmanPanel.TotalCount.ToString(), SnowmanPanel.TotalCount <= 0);
        }

        if (level.isClearBlockerGame == true) {
            for (int n = 0; n < level.blockers.Length; ++n) {
                // blocker 타입이 있는지 없는지 체크
                if (level.blockers[n] <= 0)
                    continue;

                // Remaining is required minus collected, e.g. 10 required and 7 collected shows
                // "3". Once collected reaches the requirement, the complete icon replaces the
                // text.
                SetMissionInfo(ref missionCount, MissionHelper.GetBlockerSpriteName((BLOCKER_TYPE)n), (level.blockers[n] - JMFUtils.GM.BlockerCounts[n]).ToString(), JMFUtils.GM.BlockerCounts[n] >= level.blockers[n]);
            }
        }

        if (level.isClearCageGame == true)
            SetMissionInfo(ref missionCount, "wire_cage", CagePanel.TotalCount.ToString(), CagePanel.TotalCount <= 0);

        if (level.isClearFixedMultiBlocker == true)
            SetMissionInfo(ref missionCount, "obstacle_snow_01", (level.fixedMultiBlockerTargetCount - JMFUtils.GM.SnowCount).ToString(), JMFUtils.GM.SnowCount >= level.fixedMultiBlockerTargetCount);

        if (level.isClearColorMatchBlocker == true)
            SetMissionInfo(ref missionCount, "icon_goal_gum", ColorIcingPanel.TotalCount.ToString(), ColorIcingPanel.TotalCount <= 0);

        if (level.isClearMoveBombGame == true)
            SetMissionInfo(ref missionCount, "icon_goal_tb", TimeBomb.TotalCount.ToString(), TimeBomb.TotalCount <= 0);

        if (level.isClearRandomChangerGame == true)
            SetMissionInfo(ref missionCount, "icon_goal_mhat", Mystery.TotalCount.ToString(), Mystery.TotalCount <= 0);

        if (level.isClearNormalBlockGame == true) {
            for (int n = 0; n < level.numToGet.Length; ++n) {
                // 목표 개수가 있는지 체크
                if (level.numToGet[n] <= 0)
                    continue;

                SetMissionInfo(ref missionCount, MissionHelper.GetJewelSpriteName(n), (level.numToGet[n] - JMFUtils.GM.JewelMatchCounts[n]).ToString(), JMFUtils.GM.JewelMatchCounts[n] >= level.numToGet[n]);
            }
        }

        if (level.isCollectSinkerGame == true) {
            for (int n = 0; n < level.sinkers.Length; ++n) {
                // 목표 개수가 있는지 체크
                if (level.sinkers[n] <= 0)
                    continue;

                SetMissionInfo(ref missionCount, MissionHelper.GetTreasureSpriteName((TREASURE_TYPE)n), (level.sinkers[n] - JMFUtils.GM.TreasureCounts[n]).ToString(), JMFUtils.GM.TreasureCounts[n] >= level.sinkers[n]);
            }
        }

        if (level.isCollectBoosterGame == true) {
            for (int n = 0; n < level.specialPieces.Length; ++n) {
                // 목표 개수가 있는지 체크
                if (level.specialPieces[n] <= 0)
                    continue;

                SetMissionInfo(ref missionCount, MissionHelper.GetSpecialJewelSpriteName((SJ_COMBINE_TYPE)n), (level.specialPieces[n] - JMFUtils.GM.SpecialMatchCounts[n]).ToString(), JMFUtils.GM.SpecialMatchCounts[n] >= level.specialPieces[n]);
            }
        }

        if (level.isClearClimberGame == true)
            SetMissionInfo(ref missionCount, "icon_goal_marsh", (level.climberTargetCount - JMFUtils.GM.PenguinMatchCount).ToString(), JMFUtils.GM.PenguinMatchCount >= level.climberTargetCount);

        if (level.iscaveBossGame == true)
            SetMissionInfo(ref missionCount, "mission_yeti", JMFUtils.GM.YetiHealth.ToString(), JMFUtils.GM.YetiHealth <= 0);

        if (level.isClearBigBlokcerGame == true)
            SetMissionInfo(ref missionCount, "icon_goal_icecreamcake", JMFUtils.GM.CakeCount.ToString(), JMFUtils.GM.CakeCount <= 0);

        if (level.isClearChameleonGame == true)
            SetMissionInfo(ref missionCount, "icon_goal_ch", (level.chameleonTargetCount - JMFUtils.GM.ChameleonCount).ToString(), JMFUtils.GM.ChameleonCount >= level.chameleonTargetCount);

        if (level.isClearMultiColorBlocker == true) {
            int colorCount = JMFUtils.GM.colorIndices.Count;
            Debugger.Assert(colorCount >= 5, "colorpie error - lv : " + JMFUtils.GM.CurrentLevel.GlobalIndex);

            // The colour count is appended to the sprite name, e.g. 5 colours gives
            // "icon_goal_colorpie5".
            SetMissionInfo(ref missionCount, "icon_goal_colorpie" + colorCount, (level.multiColorBlockerTargetCount - JMFUtils.GM.PieMatchCount).ToString(), JMFUtils.GM.PieMatchCount >= level.multiColorBlockerTargetCount);            
        }

        MissionHelper.SetMissionPosition(missions, missionCount, 1.11f);
    }

    /// <summary>
    /// Writes slot missionCount and then advances it. The text is parsed back into
    /// totalTargetCount, so it must be an integer string, and a negative remainder lowers the
    /// total.
    /// </summary>
    void SetMissionInfo(ref int missionCount, string spriteName, string missionText, bool isComplete) {
        missionIcons[missionCount].spriteName = spriteName;
        missionTexts[missionCount].text = missionText;        
        missionTexts[missionCount].Commit();
        missionCompleteIcons[missionCount].SetActive(isComplete);
        missionTexts[missionCount].gameObject.SetActive(!isComplete);

        totalTargetCount += int.Parse(missionText);

        ++missionCount;
    }

    /// <summary>
    /// TIMEBOMB gives the bomb title; MOVE and any other reason give "Out Of Moves!", and other
    /// reasons are also logged.
    /// </summary>
    string GetTitleByFailReason(GAMEOVER_REASON reason) {
        string titleText = "Out Of Moves!";
        switch (reason) {
            case GAMEOVER_REASON.TIMEBOMB:
                titleText = "The Bomb Burst!";
                break;
            case GAMEOVER_REASON.MOVE:
                titleText = "Out Of Moves!";
                break;
            default:
                Debug.Log("Unknown GameOver Reason");
                break;
        }
        return titleText;        
    }

    /// <summary>
    /// Without network, a notice popup opens and nothing is locked. Otherwise the scene stays
    /// locked while the ad plays. On success the popup closes with CONTINUE. In both outcomes the
    /// scene is unlocked and isShownVideoAd is cleared, so after a failure the button can be tapped
    /// again.
    /// </summary>
    void ShowVideoAd() {
        if (Application.internetReachability == NetworkReachability.NotReachable) {
            Scene.ShowPopup("NoticePopup", NOTICEPOPUP_TYPE.CONNECTION_FAIL);
            return;
        }

        isShownVideoAd = true;

        Scene.Lock();
        PriveLio.Context.AdManager.ShowVideo("ContinuePopup", success =>
        {
            if (success)
            {
                closedPopup = true;
                GameManager.EquipItems(false, true, false);
                Scene.ClosePopup("ContinuePopup", CONTINUE_RESULT.CONTINUE);
            }
            Scene.Unlock();
            isShownVideoAd = false;
        }, 0);
    }

    /// <summary>
    /// A video is offered only when the device is online, the ad manager reports a video is
    /// possible, and CountinueCount is zero.
    /// </summary>
    bool IsAvailableRewardVideoAds()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            return false;
        }

        if (PriveLio.Context.AdManager.IsPossibleToShowVideo() == false)
        {
            return false;
        }

        if (JMFUtils.GM.CountinueCount > 0)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// True when no date is stored, or when the stored date is at least one full day old. In the
    /// format, "000000" is literal, so the key must be eight date digits followed by six zeros. It
    /// parses as midnight, so the check turns true from the next calendar day; any other key makes
    /// ParseExact throw.
    /// </summary>
    bool IsTodayFirstContinue()
    {
        string key = PlayerPrefs.GetString("DAILY_CONTINUE_REWARD_TIME", "NONE");
        if (key == "NONE")
        {
            return true;
        }

        string format = "yyyyMMdd000000";

        if ((DateTime.Now - DateTime.ParseExact(key, format, null)).Days >= 1) // if check (one day ago)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// With a video available, the continue button sits at y 0.11 above the video button. Otherwise
    /// the video button is hidden and continue drops to y -0.65. Each path logs a matching event to
    /// both analytics services.
    /// </summary>
    void SetButton()
    {
        if (IsAvailableRewardVideoAds() == true)
        {
            continueButton.SetActive(true);
            continueButton.transform.localPosition = new Vector3(0f, 0.11f, -1f);

            videoAdButton.SetActive(true);


			DWATTHelper.logEvent ("ShowRewardButton", "ContinuePopup");
            FirebaseAnalytics.LogEvent("ShowRewardButton", new Parameter("zone", "ContinuePopup"));
        }
        else
        {
            continueButton.SetActive(true);
            continueButton.transform.localPosition = new Vector3(0f, -0.65f, -1f);

            videoAdButton.SetActive(false);


			DWATTHelper.logEvent ("HideRewardButton", "ContinuePopup");
            FirebaseAnalytics.LogEvent("HideRewardButton", new Parameter("zone", "ContinuePopup"));
        }
    }

    /// <summary>
    /// Progress percentage with +1 smoothing, computed as (total - current + 1) / (total + 1) ×
    /// 100, where current is the sum of the numbers now in every mission text. Example: total 20
    /// and current 5 give 16/21 × 100 ≈ 76.2. It returns 87 when there were no targets.
    /// </summary>
    float GetRewardVideoAdsProbability()
    {
        if (totalTargetCount > 0)
        {
            int currentTargetCount = 0;
            for (int i = 0; i < missionTexts.Length; i++)
            {
                tk2dTextMesh missionText = missionTexts[i];
                Debugger.Assert(missionText != null, "ContinuePopup::GetRewardVideoAdsProbability _ count textMesh is null !!");
                currentTargetCount += int.Parse(missionText.text);
            }

            return ((totalTargetCount - currentTargetCount + 1) / ((float)totalTargetCount + 1)) * 100;
        }

        return 87f;
    }
}
