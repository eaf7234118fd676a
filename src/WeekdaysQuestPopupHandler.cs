/*
 * Drives the weekdays quest popup in one of three modes, chosen by the "type" entry of the
 * dictionary passed on entry. NOTICE shows a live countdown to the weekdays end date. ALERT lights
 * level markers from a "levelNumber" entry. Any other type previews three rewards in a silver
 * jewel box. In that last mode, Get opens the box, credits each reward to wallet and inventory,
 * logs it, marks the reward as taken and closes after two seconds. The countdown is started by
 * name so OnLeavePopup can stop it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PriveLio.Diagnostics;

public class WeekdaysQuestPopupHandler : MonoBehaviour, IPopupWnd, IHandlerBase
{
	#region public field
	public tk2dTextMesh timer;

	public GameObject notification;
	public GameObject alert;
	public GameObject complete;

	public GameObject btnClose;

	public JewelBox jewelBox;
	public GameObject rewardItemRoot;
	public WeekendQuestItem[] rewardItems;

	public GameObject[] levelClearBgs;
	#endregion

	#region private field
	WEEKDAYSQUESTPOPUP_TYPE type;
	#endregion
	#region IPopupWnd

	public void DoDataExchange() {}

	public void OnEnterPopup( object param ) 
	{
		Debugger.Assert(param is Dictionary<string, object>, "WeekdaysQuestPopupHandler popup type is error");
		Dictionary<string, object> info = (Dictionary<string, object>)param;
		type = (WEEKDAYSQUESTPOPUP_TYPE)info["type"];

		// The reward root stays hidden until the jewel box is opened in CoOnClickGet.
		rewardItemRoot.SetActive(false);

		if(type == WEEKDAYSQUESTPOPUP_TYPE.NOTICE)
		{
			notification.SetActive(true);
			alert.SetActive(false);
			complete.SetActive(false);
			btnClose.SetActive(true);
			
			StartCoroutine("CoTimer");
		}
		else if(type == WEEKDAYSQUESTPOPUP_TYPE.ALERT)
		{

			notification.SetActive(false);
			alert.SetActive(true);
			complete.SetActive(false);
			btnClose.SetActive(true);
			
			SetLevelBg((int)info["levelNumber"]);
		}
		else
		{
			notification.SetActive(false);
			alert.SetActive(false);
			complete.SetActive(true);
			// The close button is hidden here and OnEscape ignores escape in COMPLETE mode,
			// leaving Get as the way out.
			btnClose.SetActive(false);

			// Rewards come as a flat list of type/count pairs: index i*2 is the item type and
			// i*2+1 its count. Six entries therefore give three rewards.
			List<int> rewards = QuestHelper.GetWeekdaysReward();
			Debugger.Assert( rewards.Count == 6, "GetWeekdaysReward rewardCount != 6");
			for(int i = 0; i < 3; i++)
				rewardItems[i].Reset(CalendarCell.GetItemSpriteName((CALENDAR_ITEM_TYPE)rewards[i*2]), rewards[i*2+1], "{0}", CalendarCell.GetItemSpriteScale((CALENDAR_ITEM_TYPE)rewards[i*2]));

			jewelBox.Init(JEWELBOX_TYPE.SILVER);
		}

	}

	public void OnLeavePopup() 
	{
		StopCoroutine("CoTimer");
	}


	#endregion

	void SetLevelBg(int levelNumber)
	{
		for(int i=0; i<5; i++)
		{
			levelClearBgs[i].SetActive(i <= levelNumber);
		}
	}

	IEnumerator CoTimer()
	{
		System.DateTime endDate = QuestHelper.GetWeekdaysEndDate();
		// Remaining time is computed before the loop. If the end date has already passed, the loop
		// is skipped and the timer goes straight to 00:00:00.
		System.TimeSpan remain = endDate - System.DateTime.Now;
		// Loop ends when d, h, m and s all reach zero.
		while(remain.Days > 0 || remain.Seconds > 0 || remain.Minutes > 0 || remain.Hours > 0)
		{
			remain = endDate - System.DateTime.Now;
			// Days are folded into hours, so 1 day 3 hours 5 minutes 9 seconds shows as 27:05:09.
			int hours = 24 * remain.Days + remain.Hours;
			timer.text = string.Format("{0:D2}:{1:D2}:{2:D2}", hours, remain.Minutes, remain.Seconds);
			timer.Commit();
			yield return new WaitForSeconds(1f);
		}

		timer.text = string.Format("00:00:00");
		timer.Commit();

	}

	IEnumerator CoOnClickGet(tk2dUIItem item)
	{
		BMSoundHelper.Play("button_click");
		rewardItemRoot.FadeOutRecursively();
		yield return StartCoroutine(jewelBox.CoOpenJewelBox(true));

		rewardItemRoot.SetActive(true);
		rewardItemRoot.FadeInRecursively(0.5f, 1f);

		// get
		List<int> rewards = QuestHelper.GetWeekdaysReward();
		// This runs over rewardItems.Length and reads pairs from the reward list, so the list
		// needs twice as many entries as there are reward slots.
		for(int i=0, iMax = rewardItems.Length; i<iMax; i++)
		{
			var rewardKey = CalendarPopupHandler.GetRewardKey((CALENDAR_ITEM_TYPE)rewards[i*2]);
			PriveLio.Wallet.Gain(rewardKey, rewards[i*2+1], "WeekdaysQuest" );
			ItemInventoryPopupHandler.AddRewardItem( (CALENDAR_ITEM_TYPE)rewards[i*2], rewards[i*2+1] );
			DWATTHelper.logEvent("Earn_WeekdaysQuest_Complete",rewardKey,rewards[i*2+1].ToString());
		}
		PriveLio.Wallet.Save();
		QuestHelper.SaveWeekdaysQuestGetReward();

		yield return new WaitForSeconds(2f);
		Scene.ClosePopup("WeekdaysQuestPopup", WEEKDAYSQUEST_RESULT.CLOSE);
	}

	void OnEscape()
	{
		if(type == WEEKDAYSQUESTPOPUP_TYPE.COMPLETE)
			return;

		BMSoundHelper.Play("button_click");
		Scene.ClosePopup("WeekdaysQuestPopup", WEEKDAYSQUEST_RESULT.CLOSE);
	}

	void OnClickClose(tk2dUIItem item)
	{
		BMSoundHelper.Play("button_click");
		Scene.ClosePopup("WeekdaysQuestPopup", WEEKDAYSQUEST_RESULT.CLOSE);
	}

	void OnClickPlay(tk2dUIItem item)
	{
		BMSoundHelper.Play("button_click");
		Scene.ClosePopup("WeekdaysQuestPopup", WEEKDAYSQUEST_RESULT.PLAY);
	}
}
