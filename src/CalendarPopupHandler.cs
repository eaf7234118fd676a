using System;
using JsonFx.Json;
using PriveLio;
using UnityEngine;

/// <summary>
/// The daily calendar: one reward a day, in the order of Resources/Calendar. When the day's reward
/// is due (dailyRewardDate has passed, or was never set), Get grants it, moves dailyRewardDate to
/// the next day and dailyRewardIndex on, and closes.
/// </summary>
public class CalendarPopupHandler : MonoBehaviour, IPopupWnd, IHandlerBase
{
	public class Reward
	{
		public int type;
		public int count;
	}

	[SerializeField]
	private Camera cam;
	[SerializeField]
	private GameObject curtain;

	public CalendarCell[] cells;
	public GameObject btnGet;
	public tk2dTextMesh nextTime;

	static Reward[] rewards;

	static Reward[] Rewards
	{
		get { return rewards ?? (rewards = JsonReader.Deserialize<Reward[]>(Resources.Load<TextAsset>("Calendar").text)); }
	}

	/// <summary>The wallet id of a reward item.</summary>
	public static string GetRewardKey(CALENDAR_ITEM_TYPE type) { return type.ToString().ToLower(); }

	public static bool IsRewardDue()
	{
		DateTime date;
		return !DateTime.TryParse(PlayerPrefs.GetString("dailyRewardDate"), out date) || date <= DateTime.Now;
	}

	public void DoDataExchange()
	{
	}

	public void OnEnterPopup(object param)
	{
		int index = PlayerPrefs.GetInt("dailyRewardIndex") % Rewards.Length;
		bool due = IsRewardDue();
		for (int i = 0; i < cells.Length; i++)
		{
			cells[i].gameObject.SetActive(i < Rewards.Length);
			if (i < Rewards.Length)
				cells[i].Set((CALENDAR_ITEM_TYPE)Rewards[i].type, Rewards[i].count, i < index, i == index && due);
		}
		btnGet.SetActive(due);
		nextTime.text = due ? "" : PlayerPrefs.GetString("dailyRewardDate");
		nextTime.Commit();
		BMSoundHelper.Play("popup");
	}

	public void OnLeavePopup()
	{
	}

	void OnClickGet(tk2dUIItem item)
	{
		if (!IsRewardDue())
			return;
		BMSoundHelper.Play("button_click");
		int index = PlayerPrefs.GetInt("dailyRewardIndex") % Rewards.Length;
		var type = (CALENDAR_ITEM_TYPE)Rewards[index].type;
		Wallet.Gain(GetRewardKey(type), Rewards[index].count, "daily");
		Wallet.Save();
		ItemInventoryPopupHandler.AddRewardItem(type, Rewards[index].count);

		PlayerPrefs.SetString("dailyRewardDate", DateTime.Today.AddDays(1).ToString("yyyy/MM/dd"));
		PlayerPrefs.SetInt("dailyRewardIndex", (index + 1) % Rewards.Length);
		PlayerPrefs.Save();
		if (JPMAlarm.HasReceiveDaily)
			JPMAlarm.RegisterDaily();
		// The map's overlay skips coin updates while this popup is open: it is told here.
		Scene.SendMessage<WorldOverlayHandler>("UpdateCoinCountInfo");
		Scene.SendMessage<WorldOverlayHandler>("SetItemInventory");

		Scene.ClosePopup("CalendarPopup");
	}

	void OnClickClose(tk2dUIItem item)
	{
		BMSoundHelper.Play("button_click");
		Scene.ClosePopup("CalendarPopup");
	}

	void OnEscape()
	{
		Scene.ClosePopup("CalendarPopup");
	}
}
