/*
 * Shows a short ribbon popup. For a mission ribbon it fills a row of icon-and-count slots with the
 * level's clear goals; for any other ribbon it shows a completion panel and switches its particle
 * objects on one at a time. Awake caches each slot's Icon sprite and Text mesh once. OnEnterPopup
 * picks the branch from the RibbonInfo type, and ArrangeMission calls SetMissionInfo once per goal
 * with a shared counter. The popup closes itself one second after OnDidEnterPopup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

using PriveLio.Diagnostics;

public class RibbonPopupHandler : MonoBehaviour, IPopupWnd
{
	// Data Exchange
	public GameObject mission;
	public GameObject[] missions;
	public GameObject[] particles;
	public GameObject complete;
	
	/// <summary>
	/// Parallel to missions: index i holds the Icon child sprite of missions[i], filled once in
	/// Awake.
	/// </summary>
	private tk2dSprite[] missionIcons;

	private tk2dTextMesh[] missionTexts;

	private void Awake()
	{
		Director.InspectPublicField(this);

		int missionCount = missions.Length;
		missionIcons = new tk2dSprite[missionCount];
		missionTexts = new tk2dTextMesh[missionCount];
		
		for(int i=0; i<missionCount; ++i)
		{
			// Each slot object needs direct children named Icon and Text that carry these
			// components.
			missionIcons[i] = missions[i].transform.Find("Icon").GetComponent<tk2dSprite>();
			missionTexts[i] = missions[i].transform.Find("Text").GetComponent<tk2dTextMesh>();
		}
	}

	public void DoDataExchange()
	{
	}

	public void OnEnterPopup(object param)
	{
		// The cast below needs a RibbonInfo, and any other param type makes the cast throw.
		Debugger.Assert(param is RibbonInfo, "RibbonPopupHandler.OnEnterPopup : Param is wrong.");
			
		RibbonInfo ribbonInfo = (RibbonInfo)param;

		BMSoundHelper.Play("popup");

		switch(ribbonInfo.type)
		{
		case RibbonInfo.RIBBON_TYPE.MISSION:
		{
			this.mission.SetActive(true);
			this.complete.SetActive(false);
			
			ArrangeMission(ribbonInfo.level);
		}
		break;

		default:
		{
			// Particles are hidden first so that CoCompleteEffect can reveal them in order every
			// time the popup opens.
			for (int i=0, count=particles.Length; i<count; ++i)
			{
				particles[i].SetActive(false);
			}

			this.mission.SetActive(false);
			this.complete.SetActive(true);

			StartCoroutine("CoCompleteEffect");
		}
		break;
		}
	}

	public void OnDidEnterPopup()
	{
		// Closes the popup one second after it finishes opening, with no user input needed.
		Invoke("ClosePopup", 1.0f);
	}

	private void ClosePopup()
	{
		Scene.ClosePopup("RibbonPopup");
	}

	public void OnLeavePopup()
	{
	}

	/// <summary>
	/// Waits 0.3 seconds before each particle and plays a firework sound with each one. With four
	/// particles, the last appears 1.2 seconds after the start.
	/// </summary>
	private IEnumerator CoCompleteEffect()
	{
		int i=0;
		int cnt = particles.Length;
		while(i < cnt)
		{
			yield return new WaitForSeconds(0.3f);
			
			particles[i].SetActive(true);
			BMSoundHelper.Play("firework");
			++i;
		}
	}

	/// <summary>
	/// Fills slots in a fixed order of goal types. missionCount is passed by ref, so each
	/// SetMissionInfo call takes the next slot. The final count goes to
	/// MissionHelper.SetMissionPosition together with the slot array.
	/// </summary>
	private void ArrangeMission(Data.Level level)
	{
		Debugger.Assert(level != null, "RibbonPopupHandler.ArrangeMission : Level is null.");

		int missionCount = 0;

		if(level.isClearUnderLayerGame)
			SetMissionInfo(ref missionCount, 0.55f, "obstacle_bgice_01", level.backlayersCount.ToString());

		if(level.isClearIncreaserGame)
			SetMissionInfo(ref missionCount, 0.7f, "obstacle_snowman", level.SnowmanCount.ToString());

		if(level.isClearBlockerGame)
		{
			// Adds one slot per blocker type with a positive target. The array index is cast to
			// BLOCKER_TYPE, so the array order must match the enum.
			for(int i=0; i<level.blockers.Length; ++i)
			{
				if(level.blockers[i] <= 0)
					continue;

				SetMissionInfo(ref missionCount, 0.7f, MissionHelper.GetBlockerSpriteName((BLOCKER_TYPE)i), level.blockers[i].ToString());
			}
		}

		if(level.isClearCageGame)
			SetMissionInfo(ref missionCount, 0.55f, "wire_cage", level.CageCount.ToString());

		if(level.isClearFixedMultiBlocker)
			SetMissionInfo(ref missionCount, 0.7f, "obstacle_snow_01", level.fixedMultiBlockerTargetCount.ToString());

		if(level.isClearColorMatchBlocker)
			SetMissionInfo(ref missionCount, 0.85f, "icon_goal_gum", level.ColorMatchblockerCount.ToString());

		if(level.isClearMoveBombGame)
			SetMissionInfo(ref missionCount, 0.85f, "icon_goal_tb", level.MoveBombCount.ToString());

		if(level.isClearRandomChangerGame)
			SetMissionInfo(ref missionCount, 0.85f, "icon_goal_mhat", level.RandomChangerCount.ToString());

		if(level.isClearNormalBlockGame)
		{
			// Index i of numToGet is the jewel index passed to GetJewelSpriteName, and a target of
			// zero or less gets no slot.
			for(int i=0; i<level.numToGet.Length; ++i)
			{
				if(level.numToGet[i] <= 0)
					continue;

				SetMissionInfo(ref missionCount, 0.7f, MissionHelper.GetJewelSpriteName(i), level.numToGet[i].ToString());
			}
		}
		
		if(level.isCollectSinkerGame)
		{
			for(int i=0; i<level.sinkers.Length; ++i)
			{
				if(level.sinkers[i] <= 0)
					continue;

				SetMissionInfo(ref missionCount, 0.7f, MissionHelper.GetTreasureSpriteName((TREASURE_TYPE)i), level.sinkers[i].ToString());
			}
		}
		
		if(level.isCollectBoosterGame)
		{
			for(int i=0; i<level.specialPieces.Length; ++i)
			{
				if(level.specialPieces[i] <= 0)
					continue;

				float scale = 0.85f;
				// Rainbow special pieces use a smaller icon scale, 0.7 instead of 0.85.
				if(i == (int)SJ_COMBINE_TYPE.Rainbow)
					scale = 0.7f;

				SetMissionInfo(ref missionCount, scale, MissionHelper.GetSpecialJewelSpriteName((SJ_COMBINE_TYPE)i), level.specialPieces[i].ToString());
			}
		}

		if(level.isClearClimberGame)
			SetMissionInfo(ref missionCount, 0.85f, "icon_goal_marsh", level.climberTargetCount.ToString());

		if(level.iscaveBossGame)
			SetMissionInfo(ref missionCount, 0.7f, "mission_yeti", level.cavebossHealth.ToString());

		if(level.isClearBigBlokcerGame)
			SetMissionInfo(ref missionCount, 0.85f, "icon_goal_icecreamcake", level.CakeCount.ToString());

		if(level.isClearChameleonGame)
			SetMissionInfo(ref missionCount, 0.85f, "icon_goal_ch", level.chameleonTargetCount.ToString());

		if(level.isClearMultiColorBlocker)
		{
			// Six entries of 100 are the default when no probability list applies.
			List<int> multiColorBlock = new List<int>{100, 100, 100, 100, 100, 100};
			// Easy probabilities are preferred, falling back to normal ones, in two cases: in the
			// weekday quest scene after more than one failure, and in the world scene after more
			// than four straight failures or once the level is cleared. In every other case only
			// the normal list is used.
			if(Scene.CurrentScene().Equals("WeekdaysQuestScene") && QuestHelper.GetWeekdaysQuestFailCount() > 1) {
				if(level.easyProbability != null) {
					multiColorBlock = new List<int>(level.easyProbability);
				}
				else if(level.normalProbability != null)
				{
					multiColorBlock = new List<int>(level.normalProbability);
				}
			}
			else if(Scene.CurrentScene().Equals("WorldScene") && (level.StraightFailCount > 4 || level.record.Cleared)) {
				if(level.easyProbability != null) {
					multiColorBlock = new List<int>(level.easyProbability);
				}
				else if(level.normalProbability != null) {
					multiColorBlock = new List<int>(level.normalProbability);
				}
			} else {
				if(level.normalProbability != null) {
					multiColorBlock = new List<int>(level.normalProbability);
				}
			}

			// Removes zero entries in place, and --i re-checks the index that shifted down. For
			// example, {20,0,0,30,25,25} becomes {20,30,25,25}, count 4.
			for(int i = 0; i < multiColorBlock.Count; ++i )
			{
				if(multiColorBlock[i] == 0)
				{
					multiColorBlock.RemoveAt(i);
					--i;
				}
			}

			// The remaining count picks the sprite: five nonzero colors give icon_goal_colorpie5
			// and six give icon_goal_colorpie6.
			Debugger.Assert (multiColorBlock.Count >= 5, "colorpie error - lv : " + level.GlobalIndex);
			SetMissionInfo(ref missionCount, 0.85f, "icon_goal_colorpie" + multiColorBlock.Count.ToString(), level.multiColorBlockerTargetCount.ToString());
		}

		MissionHelper.SetMissionPosition(missions, missionCount);
	}

	/// <summary>
	/// Writes one slot and advances the counter. More goals than slots indexes past the cached
	/// arrays and throws IndexOutOfRangeException.
	/// </summary>
	private void SetMissionInfo(ref int missionCount, float scale, string spriteName, string missionText)
	{
		missionIcons[missionCount].scale = Vector3.one * scale;
		missionIcons[missionCount].spriteName = spriteName;
		missionTexts[missionCount].text = missionText;
		missionTexts[missionCount].Commit();
		++missionCount;
	}

	public void OnClick(tk2dUIItem item)
	{
		// A click while a tween keyed by this object's instance ID is running jumps that tween to
		// its end state.
		if (DOTween.IsTweening (this.gameObject.GetInstanceID())) {
			DOTween.Complete(this.gameObject.GetInstanceID());
		}
	}

}
