/*
 * Shows the player's counts of nine calendar reward items and badges the ones gained recently.
 * Other code calls the static AddRewardItem as rewards arrive, which builds per-type totals in a
 * static dictionary shared by every instance. OnEnterPopup fills each cell from the wallet and
 * shows a "+N" badge for each accumulated type. OnLeavePopup clears the totals, so a badge appears
 * only on the first opening after a reward.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using PriveLio;

public class ItemInventoryPopupHandler : MonoBehaviour, IPopupWnd, IHandlerBase {

	#region Public Field
	public List<WeekendQuestItem> cells;
	public List<GameObject> badges;
	public List<tk2dTextMesh> badgeTexts;
	#endregion

	/// <summary>
	/// Adds to an existing total, or starts one only for types found in items; any other type is
	/// dropped. For example, calls with HAMMER 1 and then HAMMER 2 leave HAMMER at 3.
	/// </summary>
	public static void AddRewardItem(CALENDAR_ITEM_TYPE type, int rewardCount)
	{
		if (recentlyRewardItems.ContainsKey (type)) {
			recentlyRewardItems [type] += rewardCount;
		} else {
			if (items.IndexOf (type) > -1) {
				recentlyRewardItems.Add (type, rewardCount);
			}
		}
	}

	public static bool IsRecentlyGetRewarded()
	{
		return recentlyRewardItems.Count > 0;
	}

	public static void ResetRecentlyGetRewarded()
	{
		recentlyRewardItems.Clear ();
	}

	/// <summary>
	/// The order of this list fixes which cell, badge and badge text index each item type uses.
	/// </summary>
	static List<CALENDAR_ITEM_TYPE> items = new List<CALENDAR_ITEM_TYPE> {
		CALENDAR_ITEM_TYPE.HAMMER,
		CALENDAR_ITEM_TYPE.HONEY_BRUSH,
		CALENDAR_ITEM_TYPE.HONEY_STICK,
		CALENDAR_ITEM_TYPE.MAGIC_WAND,
		CALENDAR_ITEM_TYPE.MYSTIC_POWDER,
		CALENDAR_ITEM_TYPE.CHANGE_LOLLIPOP,
		CALENDAR_ITEM_TYPE.RAINBOW,
		CALENDAR_ITEM_TYPE.EXTRA_MOVE,
		CALENDAR_ITEM_TYPE.BOMB_LOLLIPOP
	};
	static Dictionary<CALENDAR_ITEM_TYPE, int> recentlyRewardItems = new Dictionary<CALENDAR_ITEM_TYPE, int> ();

	#region Unity Methods
	void Awake()
	{
		Director.InspectPublicField(this);
	}
	#endregion

	#region IHandlerBase
	public void DoDataExchange()
	{
	}
	#endregion
	
	#region IPopupWnd
	public void OnEnterPopup(object param)
	{
		// The loop assumes cells and badges each hold at least one entry per listed item.
		for(int n = 0; n < items.Count; ++n)
		{
			cells[n].Reset(
				CalendarCell.GetItemSpriteName(items[n])
				, Wallet.GetItemCount(CalendarPopupHandler.GetRewardKey(items[n]))
				, "{0}"
				, CalendarCell.GetItemSpriteScale(items[n])
			);
			badges [n].SetActive (false);
		}

		// The keys are copied into a list so they can be walked by index. IndexOf maps each
		// rewarded type back to its cell position, and types not in items are skipped.
		List<CALENDAR_ITEM_TYPE> keys = new List<CALENDAR_ITEM_TYPE> (recentlyRewardItems.Keys);
		int count = keys.Count;
		for (int n = 0; n < count; ++n) {
			int index = items.IndexOf (keys [n]);
			if (index != -1) {
				badges [index].SetActive (true);
				badgeTexts [index].text = "+" + recentlyRewardItems[keys [n]];
				badgeTexts [index].Commit ();
			}
		}

		BMSoundHelper.Play ("popup");
	}
	
	public void OnLeavePopup()
	{
		// Clearing here means the next opening shows no badges unless new rewards were added in
		// between.
		recentlyRewardItems.Clear ();
	}

	void OnEscape()
	{
		BMSoundHelper.Play ("button_click");
		Scene.ClosePopup("ItemInventoryPopup");
	}

	#endregion

	#region Game Event Handling Methods
	void OnClickClose(tk2dUIItem item)
	{
		BMSoundHelper.Play ("button_click");
		
		Scene.ClosePopup("ItemInventoryPopup");
	}
	#endregion
}
