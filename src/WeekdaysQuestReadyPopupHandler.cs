/*
 * Prepares and shows the pre-play popup for a weekdays quest level. On entry it normalizes the
 * level object held by the QuestLevelItem in place. Special piece, sinker, blocker and
 * blocker-info arrays get fixed lengths padded with zeros or defaults, and single-value legacy
 * fields are folded into them. It then fills mission slots, one per enabled goal, in a fixed order
 * and has MissionHelper position however many were used. Play equips items with all flags off,
 * saves the wallet and returns READY_RESULT.PLAY; close and escape return CLOSE.
 */
using UnityEngine;
using System.Collections.Generic;
using PriveLio;
using PriveLio.Diagnostics;

public class WeekdaysQuestReadyPopupHandler : MonoBehaviour, IPopupWnd, IHandlerBase
{
	#region public field
	public Camera cam;
	public GameObject[] missions;
	public GameObject[] levelClearBgs;
	#endregion

	#region private field
	tk2dSprite[] missionIcons;
	tk2dTextMesh[] missionTexts;

	bool isLocked = false;
	int levelNumber;
	#endregion

	/// <summary>
	/// Caches the "Icon" sprite and "Text" mesh under each mission object once, so slots can be
	/// refilled on every entry. Every mission object needs both children.
	/// </summary>
	void Awake()
	{
		Director.InspectPublicField(this);
		
		int missionCount = missions.Length;
		missionIcons = new tk2dSprite[missionCount];
		missionTexts = new tk2dTextMesh[missionCount];
		
		for (int i = 0; i < missionCount; i++)
		{
			missionIcons[i] = missions[i].transform.Find("Icon").GetComponent<tk2dSprite>();
			missionTexts[i] = missions[i].transform.Find("Text").GetComponent<tk2dTextMesh>();
		}
	}

	#region IPopupWnd
	
	public void DoDataExchange() {}

	public void OnEnterPopup(object _param) 
	{
		Debugger.Assert(_param is QuestLevelItem, "WeekdaysQuestReadyPopupHandler.OnEnterPopup : Param is wrong.");
		QuestLevelItem questLevel = (QuestLevelItem)_param;
		Data.Level level = questLevel.level;
		// The arrays below replace those on the level object itself. The absorber fields are reset
		// after being folded in, so a repeated entry with the same level ends in the same state.
		levelNumber = questLevel.num;

		// arrange[special] 
		//---------------------------------------------------------------------
		int[] tempPieces = level.specialPieces;

		// Pads special pieces to SJ_COMBINE_TYPE.END entries so every combine type has a count. A
		// stored array of two keeps its two values and zeros the rest.
		level.specialPieces = new int[(int)SJ_COMBINE_TYPE.END];
		for(int i = 0; i < (int)SJ_COMBINE_TYPE.END; i++)
		{
			if(i < tempPieces.Length)
				level.specialPieces[i] = tempPieces[i];
			else
				level.specialPieces[i] = 0;
		}

		// arrange[sinkers]
		//---------------------------------------------------------------------
		int[] sinkerCount_tmp = new int[6];
		// Stored sinker counts are copied into six slots. A nonzero sinker1 or sinker2 then
		// overrides slot 0 or 1, so sinker1 = 3 with no array gives {3,0,0,0,0,0}.
		if(level.sinkers != null)
		{
			for(int i = 0, max = level.sinkers.Length; i < max; i++)
				sinkerCount_tmp[i] = level.sinkers[i];
		}

		level.sinkers = new int[6];
		if(level.sinker1 != 0)
			sinkerCount_tmp[0] = level.sinker1;
		if(level.sinker2 != 0)
			sinkerCount_tmp[1] = level.sinker2;
			
		for(int i = 0, max = 6; i < max; i++)
			level.sinkers[i] = sinkerCount_tmp[i];

		// arrange[blockers]
		//---------------------------------------------------------------------
		int[] blockerCount_tmp = new int[(int)BLOCKER_TYPE.END];
		if(level.blockers != null)
		{
			for(int i = 0, max = level.blockers.Length; i < max; i++)
				blockerCount_tmp[i] = level.blockers[i];
		}
		// Blockers become a BLOCKER_TYPE.END-length array, zero where the stored array had no
		// value.
		level.blockers = blockerCount_tmp;

		// arrange[Impression]
		//---------------------------------------------------------------------
		Data.ImpressionInfo[] impressionInfo = new Data.ImpressionInfo[(int)BLOCKER_TYPE.END];
		for(int i = 0, max = (int)BLOCKER_TYPE.END; i < max; i++)
			impressionInfo[i] = new Data.ImpressionInfo();

		if(level.blockerInfos != null)
		{
			for(int i = 0, max = (int)BLOCKER_TYPE.END; i < max; i++)
			{
				if(i < level.blockerInfos.Length)
					impressionInfo[i] = level.blockerInfos[i];
			}
		}
		level.blockerInfos = impressionInfo;

		// Legacy effect absorber settings move into blockerInfos slot 0. They are then reset to
		// defaults, so they are not folded in again.
		if(level.effectAbsorberEnable)
		{
			level.blockerInfos[0].enable = level.effectAbsorberEnable;
			level.blockerInfos[0].interval = level.effectAbsorberGenerateInterval;
			level.blockerInfos[0].minCount = level.effectAbsorberMinNumber;
			level.blockerInfos[0].maxCount = level.effectAbsorberMaxNumber;
			level.blockerInfos[0].spawnCount = level.effectAbsorberGenerateCount;

			level.effectAbsorberEnable = false;
			level.effectAbsorberGenerateInterval = 0;
			level.effectAbsorberMinNumber = 1;
			level.effectAbsorberMaxNumber = 1;
			level.effectAbsorberGenerateCount = 0;
		}

		// Missions are arranged only after normalization because ArrangeMission walks blockers,
		// sinkers and specialPieces by type index.
		ArrangeMission(level);

		BMSoundHelper.Play("popup");

		SetLevelBg();
	}
	
	public void OnLeavePopup() 
	{
	}
	
	#endregion

	void SetLevelBg()
	{
		for(int i=0; i<5; i++)
		{
			levelClearBgs[i].SetActive(i <= levelNumber);
		}
	}

	void OnEscape()
	{
		// Escape does nothing while isLocked is set by OnClickPlay.
		if ( !isLocked )
		{
			Scene.ClosePopup("WeekdaysQuestReadyPopup", READY_RESULT.CLOSE);
		}
	}

	void OnClickClose(tk2dUIItem item)
	{		
		BMSoundHelper.Play("button_click");
		Scene.ClosePopup("WeekdaysQuestReadyPopup", READY_RESULT.CLOSE);
	}

	void OnClickPlay(tk2dUIItem item)
	{
		Scene.Lock();
		isLocked = true;
		GameManager.EquipItems( false, false, false );
		PriveLio.Wallet.Save();
		Scene.Unlock();
		isLocked = false;

		Scene.ClosePopup("WeekdaysQuestReadyPopup", READY_RESULT.PLAY);
		BMSoundHelper.Play("ice_crush_click");
	}

	/// <summary>
	/// Fills mission slots in the order of these checks, each filled slot advancing missionCount by
	/// one. Multi-type goals add one slot per type with a positive count, so blockers {0,4,2} add
	/// two slots. The total must not exceed missions.Length.
	/// </summary>
	void ArrangeMission(Data.Level level)
	{
		Debugger.Assert(level != null, "PlayReadyPopupHandler.ArrangeMission : Level is null.");

		int missionCount = 0;
			
		if(level.isClearUnderLayerGame)
		{			
			SetMissionInfo(ref missionCount, "obstacle_bgice_01", level.backlayersCount.ToString(), 0.55f);
		}
		
		if(level.isClearIncreaserGame)
		{
			SetMissionInfo(ref missionCount, "obstacle_snowman", level.SnowmanCount.ToString(), 0.7f);
		}
		
		if(level.isClearBlockerGame)
		{
			for(int i = 0; i < level.blockers.Length; i++)
			{
				if(level.blockers[i] <= 0)
					continue ;
				
				SetMissionInfo(ref missionCount, MissionHelper.GetBlockerSpriteName((BLOCKER_TYPE)i), level.blockers[i].ToString(), 0.7f);
			}
		}
		
		if(level.isClearCageGame)
		{			
			SetMissionInfo(ref missionCount, "wire_cage", level.CageCount.ToString(), 0.55f);
		}
		
		if(level.isClearFixedMultiBlocker)
		{	
			SetMissionInfo(ref missionCount, "obstacle_snow_01", level.fixedMultiBlockerTargetCount.ToString(), 0.7f);
		}
		
		if(level.isClearColorMatchBlocker)
		{
			SetMissionInfo(ref missionCount, "icon_goal_gum", level.ColorMatchblockerCount.ToString(), 0.85f);
		}
		
		if(level.isClearMoveBombGame)
		{
			SetMissionInfo(ref missionCount, "icon_goal_tb", level.MoveBombCount.ToString(), 0.85f);
		}
		
		if(level.isClearRandomChangerGame)
		{
			SetMissionInfo(ref missionCount, "icon_goal_mhat", level.RandomChangerCount.ToString(), 0.85f);
		}

		if(level.isClearNormalBlockGame)
		{
			for(int i = 0; i < level.numToGet.Length; i++)
			{
				if(level.numToGet[i] <= 0)
					continue ;

				SetMissionInfo(ref missionCount, MissionHelper.GetJewelSpriteName(i), level.numToGet[i].ToString(), 0.7f);
			}
		}
		
		if(level.isCollectSinkerGame)
		{
			for(int i = 0; i < level.sinkers.Length; i++)
			{
				if(level.sinkers[i] <= 0)
					continue ;
				
				SetMissionInfo(ref missionCount, MissionHelper.GetTreasureSpriteName((TREASURE_TYPE)i), level.sinkers[i].ToString(), 0.7f);
			}
		}

		if(level.isCollectBoosterGame)
		{
			for(int i = 0; i < level.specialPieces.Length; i++)
			{
				if(level.specialPieces[i] <= 0)
					continue ;

				float iconScale;
				switch((SJ_COMBINE_TYPE)i)
				{
					// The five-color piece icon is drawn at 0.7; every other special piece at
					// 0.85.
					case SJ_COMBINE_TYPE.FIVE_COLOR: 		iconScale = 0.7f; break;

					default: 								iconScale = 0.85f; break;
				}
				SetMissionInfo(ref missionCount, MissionHelper.GetSpecialJewelSpriteName((SJ_COMBINE_TYPE)i), level.specialPieces[i].ToString(), iconScale);
			}
		}

		if(level.isClearClimberGame)
		{
			SetMissionInfo(ref missionCount, "icon_goal_marsh", level.climberTargetCount.ToString(), 0.85f);
		}
		if(level.iscaveBossGame)
		{
			SetMissionInfo(ref missionCount, "mission_yeti", level.cavebossHealth.ToString(), 0.7f);
		}
		
		if(level.isClearBigBlokcerGame)
		{
			SetMissionInfo(ref missionCount, "icon_goal_icecreamcake", level.CakeCount.ToString(), 0.85f);
		}
		if(level.isClearChameleonGame)
		{
			SetMissionInfo(ref missionCount, "icon_goal_ch", level.chameleonTargetCount.ToString(), 0.85f);
		}

		if(level.isClearMultiColorBlocker)
		{
			int colorCount = GetColorCount(level);
			Debugger.Assert(colorCount >= 5, "colorpie error - lv : " + level.GlobalIndex);
			// The sprite name ends in the color count, so five colors selects icon_goal_colorpie5.
			SetMissionInfo(ref missionCount, "icon_goal_colorpie" + colorCount, level.multiColorBlockerTargetCount.ToString(), 0.85f);
		}

		MissionHelper.SetMissionPosition(missions, missionCount, 2.4f);
	}

	/// <summary>
	/// Counts the colors with nonzero probability, starting from six equal weights of 20. The easy
	/// case is the weekdays quest scene after more than one quest failure, or the world scene after
	/// more than four straight fails or once cleared. In that case it prefers easyProbability, then
	/// normalProbability; otherwise it uses normalProbability. {30,30,40,0,0,0} gives 3.
	/// </summary>
	int GetColorCount(Data.Level level)
	{
		List<int> cProbability = new List<int>() { 20, 20, 20, 20, 20, 20 };//기본값으로 사용하면 됩니다. 20*6
		bool isEasy = (Scene.CurrentScene().Equals("WeekdaysQuestScene") && QuestHelper.GetWeekdaysQuestFailCount() > 1 ||
					   Scene.CurrentScene().Equals("WorldScene") && (level.StraightFailCount > 4 || level.record.Cleared));
		if (isEasy == true)
		{
			if (level.easyProbability != null)
				cProbability = new List<int>(level.easyProbability);
			else if (level.normalProbability != null)
				cProbability = new List<int>(level.normalProbability);
		}
		else if (level.normalProbability != null)
			cProbability = new List<int>(level.normalProbability);

		// Zero entries are removed in place. i steps back after each removal so the element
		// shifted into slot i is still checked.
		for (int i = 0; i < cProbability.Count; i++ )
		{
			if (cProbability[i] == 0)
			{
				cProbability.RemoveAt(i);
				i--;
			}
		}

		return cProbability.Count;
	}

	/// <summary>
	/// Writes into the slot at missionCount, then advances it through the ref parameter so callers
	/// fill slots consecutively.
	/// </summary>
	void SetMissionInfo(ref int missionCount, string spriteName, string missionText, float scale)
	{
		missionIcons[missionCount].gameObject.transform.localScale = Vector3.one * scale;
		missionIcons[missionCount].spriteName = spriteName;
		missionTexts[missionCount].text = missionText;
		missionTexts[missionCount].Commit();
		missionCount += 1;
	}
}
