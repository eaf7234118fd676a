/*
 * Shows the weekend quest popup in completion or alert mode, chosen by the
 * WEEKEND_QUEST_ALERT_TYPE passed on entry after QuestHelper.Init runs. Completion mode previews
 * the two rewards of the quest just finished inside a jewel box whose tier follows that quest's
 * index. Alert mode shows the first block to collect, the count and a description. Get opens the
 * box, credits each reward to wallet and inventory, records the reward, refreshes the world
 * overlay inventory and closes after two seconds.
 */
using UnityEngine;
using System.Collections;

public class WeekendQuestAlertPopupHandler : MonoBehaviour, IPopupWnd, IHandlerBase
{
	public GameObject questComplete;
	public GameObject alert;
	public tk2dTextMesh eventName;	

	public GameObject rewardItemRoot;
	public JewelBox jewelBox;
	public WeekendQuestItem[] rewardItems;	
	public WeekendQuestItem collect;
	public tk2dTextMesh description;

	WEEKEND_QUEST_ALERT_TYPE type;
	
	#region IPopupWnd
	
	public void DoDataExchange() {}
	
	public void OnEnterPopup(object parm) 
	{
		type = (WEEKEND_QUEST_ALERT_TYPE)parm;
		QuestHelper.Init();
		SetUI();
	}
	
	public void OnLeavePopup() 
	{
	}
	
	#endregion	
	void SetUI()
	{
		rewardItemRoot.SetActive(false);

		Data.WeekendEvent evt = QuestHelper.GetEvent();
		eventName.text = evt.name;
		eventName.Commit();

		if(type == WEEKEND_QUEST_ALERT_TYPE.COMPLETE)
		{
			questComplete.SetActive(true);
			alert.SetActive(false);

			// Quest number minus one selects the quest just completed. Index 0 gets a silver box,
			// 1 a gold one, and any later index platinum.
			int index = QuestHelper.GetQuestNumber()-1;
			Data.WeekendQuest quest = evt.quests[index];

			for(int i = 0; i < 2; i++)
				rewardItems[i].Reset(CalendarCell.GetItemSpriteName((CALENDAR_ITEM_TYPE)quest.rewardItems[i].typeNumber), quest.rewardItems[i].rewardCount, "{0}", Vector3.one);

			if(index == 0)
				jewelBox.Init(JEWELBOX_TYPE.SILVER);
			else if(index == 1)
				jewelBox.Init(JEWELBOX_TYPE.GOLD);
			else
				jewelBox.Init(JEWELBOX_TYPE.PLATINUM);
		}
		else
		{
			questComplete.SetActive(false);
			alert.SetActive(true);

			// Only the first collectBlocks entry is shown.
			collect.Reset(QuestHelper.GetSpriteName(evt.collectBlocks[0].blockNumber, evt.collectBlocks[0].color), QuestHelper.GetCount(), "{0}", Vector3.one);
			description.text = QuestHelper.GetDescription(evt.collectBlocks[0].blockNumber, evt.collectBlocks[0].color);
			description.Commit();
		}
	}

	void OnEscape()
	{
		// Escape does nothing in completion mode.
		if(type == WEEKEND_QUEST_ALERT_TYPE.COMPLETE)
			return;

		BMSoundHelper.Play("button_click");
		Scene.ClosePopup("WeekendQuestAlertPopup", WEEKEND_QUEST_ALERT_RESULT.CONTINUE);
	}
	
	void OnClickClose(tk2dUIItem item)
	{
		BMSoundHelper.Play("button_click");
		Scene.ClosePopup("WeekendQuestAlertPopup", WEEKEND_QUEST_ALERT_RESULT.CLOSE);
	}

	IEnumerator CoOnClickGet(tk2dUIItem item)
	{
		BMSoundHelper.Play("button_click");
		rewardItemRoot.FadeOutRecursively();
		yield return StartCoroutine(jewelBox.CoOpenJewelBox(true));

		rewardItemRoot.SetActive(true);
		rewardItemRoot.FadeInRecursively(0.5f, 1f);

		// get
		Data.WeekendQuest quest = QuestHelper.GetEvent().quests[QuestHelper.GetQuestNumber()-1];
		for(int i=0, iMax = rewardItems.Length; i<iMax; i++)
		{
			var rewardKey = CalendarPopupHandler.GetRewardKey((CALENDAR_ITEM_TYPE)quest.rewardItems[i].typeNumber);
			PriveLio.Wallet.Gain(rewardKey, quest.rewardItems[i].rewardCount, "WeekendQuest" );
			ItemInventoryPopupHandler.AddRewardItem( (CALENDAR_ITEM_TYPE)quest.rewardItems[i].typeNumber, quest.rewardItems[i].rewardCount );
			DWATTHelper.logEvent("Earn_WeekendQuest_Complete",rewardKey,quest.rewardItems[i].rewardCount.ToString());
		}
		PriveLio.Wallet.Save();
		QuestHelper.SetRewardValue();
		Scene.SendMessage<WorldOverlayHandler>("SetItemInventory");

		yield return new WaitForSeconds(2f);
		Scene.ClosePopup("WeekendQuestAlertPopup", WEEKEND_QUEST_ALERT_RESULT.CLOSE);
	}

	void OnClickPlayOn(tk2dUIItem item)
	{
		BMSoundHelper.Play("button_click");
		Scene.ClosePopup("WeekendQuestAlertPopup", WEEKEND_QUEST_ALERT_RESULT.CONTINUE);
	}
}
