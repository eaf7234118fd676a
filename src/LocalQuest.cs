/*
 * Binds one quest to a reusable list row, showing its title, description and medal. A Get button
 * lets the player claim the coin reward, and other code is notified through OnGainReward.
 */
using System;
using UnityEngine;
using PriveLio.Quest;

public class LocalQuest : BMRecycler
{
	public event Action OnGainReward;

	#region Inspector Fields
	public tk2dTextMesh	title;
	public tk2dTextMesh	description;

	public GameObject	btnGet;
	public tk2dSprite	medal;
	#endregion

	private Quest quest;

	#region Public Methods
	public void SetData(Quest _quest)
	{
		quest = _quest;
		title.text =	_quest.Title;
		title.Commit ();

		description.text = _quest.Description;
		description.Commit ();

		UpdateState (_quest.State);
	}

	/// <summary>
	/// TRACKING shows the off medal. ACHIEVED shows the medal and the Get button. REWARDED keeps
	/// the medal but hides the button. Any other state leaves the row unchanged.
	/// </summary>
	private void UpdateState(STATE state) {
		switch (state) {
		case STATE.TRACKING:
			btnGet.SetActive (false);
			medal.spriteName = "medal_off";
			break;
		case STATE.ACHIEVED:
			btnGet.SetActive (true);
			medal.spriteName = "medal";
			break;
		case STATE.REWARDED:
			btnGet.SetActive (false);
			medal.spriteName = "medal";
			break;
		}
	}
	#endregion

	#region Game Event Handling
	void OnClickGet(tk2dUIItem item)
	{
		RewardItem rewardItem = new RewardItem ();
		rewardItem.Count = quest.RewardCount;
		rewardItem.Title = "Quest Complete";
		rewardItem.Description = quest.Description;
		rewardItem.Type = REWARD_ITEM_TYPE.COIN;

		// The quest is marked REWARDED, and listeners notified, only in the RewardPopup close
		// callback. So the state changes when the reward popup closes, not when Get is tapped.
		Scene.ShowPopup("RewardPopup", rewardItem, delegate(object close) {
			quest.State = STATE.REWARDED;
			UpdateState(quest.State);

			if(OnGainReward != null) OnGainReward();
		});
	}
	#endregion
}
