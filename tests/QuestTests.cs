using System;
using System.Linq;
using PriveLio;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class QuestTests : PlayerTest
{
	public QuestTests()
	{
		Wallet.Load();
		DataContainer<Data.Root>.Data.Initialize();
		Player.Start();
	}

	[Fact]
	public void WeekdayQuestOpensTheNextLevelAfterAClearAndStartsOverAfterAFail()
	{
		QuestHelper.WeekdaysInit();
		Assert.Equal(new[] { 1, 0, 0, 0, 0 }, QuestHelper.GetWeekdaysLevels().Values);
		QuestHelper.SaveWeekdaysQuestLevelInfo(0, 2);
		QuestHelper.SaveWeekdaysQuestLevelInfo(1, 1);
		QuestHelper.WeekdaysInit();
		Assert.Equal(new[] { 2, 1, 0, 0, 0 }, QuestHelper.GetWeekdaysLevels().Values);
		QuestHelper.WeekdaysQuestFail();
		QuestHelper.WeekdaysInit();
		Assert.Equal(new[] { 1, 0, 0, 0, 0 }, QuestHelper.GetWeekdaysLevels().Values);
		Assert.Equal(1, QuestHelper.GetWeekdaysQuestFailCount());
		Assert.Equal(5, QuestHelper.GetWeekdaysLevels().Keys.Distinct().Count());
	}

	[Fact]
	public void CalendarGivesTheDaysRewardOnceAndNotAgainThatDay()
	{
		Scene.ShowPopup("CalendarPopup");
		Engine.Run(1f);
		Player.Command("tap CalendarPopupHandler.OnClickGet btnGet");
		Assert.Equal(20, Wallet.GetItemCount("coin"));
		Assert.Equal(1, PlayerPrefs.GetInt("dailyRewardIndex"));
		Assert.Equal(DateTime.Today.AddDays(1), DateTime.Parse(PlayerPrefs.GetString("dailyRewardDate")));
		Assert.False(Scene.IsPopupOpen());

		Scene.ShowPopup("CalendarPopup");
		Engine.Run(1f);
		Assert.False(Find<CalendarPopupHandler>().btnGet.activeSelf);
		Find<CalendarPopupHandler>().SendMessage("OnClickGet", (tk2dUIItem)null);
		Assert.Equal(20, Wallet.GetItemCount("coin"));
		Assert.Equal(1, PlayerPrefs.GetInt("dailyRewardIndex"));
	}

	[Fact]
	public void RewardPopupCreditsTheItemItsRewardItemNames()
	{
		Scene.ShowPopup("RewardPopup", new RewardItem { Type = REWARD_ITEM_TYPE.EXTRA_MOVE, Count = 2, Title = "t", Description = "d", From = "test" });
		Engine.Run(1f);
		Assert.Equal(2, Wallet.GetItemCount("extra_move"));
		Assert.Equal("x 2", Find<RewardPopupHandler>().itemCountText.text);
	}
}

public class WeekendQuestTests : WorldTest
{
	static string[] Popups() { return Scene.OpenPopups().Concat(Scene.QueuedPopups()).ToArray(); }

	[Fact]
	public void QuestsWaitForTheirUnlockLevels()
	{
		Cleared(10, 3);
		EnterWorld();
		Assert.DoesNotContain("WeekendQuestPopup", Popups());
		Assert.DoesNotContain("WeekdaysQuestPopup", Popups());
	}

	/// <summary>The last quest of the event is claimed: on a weekend the map offers it, on other
	/// days its alert is shown as the map shows it.</summary>
	[Fact]
	public void ClaimingTheLastWeekendQuestAddsItsRewardsOnceAndOffersNoFurtherQuest()
	{
		var monday = DateTime.Today.AddDays(-(((int)DateTime.Today.DayOfWeek + 6) % 7));
		PlayerPrefs.SetString("QuestHelper.Weekend", "{\"week\":\"" + monday.ToString("yyyyMMdd") + "\",\"questNumber\":3,\"collectCount\":0,\"totalCount\":100,\"rewardedCount\":2,\"shown\":true}");
		Cleared(30, 3);
		QuestHelper.Init();
		var rewards = QuestHelper.GetEvent().quests[2].rewardItems;
		// What the map reads as it queues the alert: no quest is left to offer after it.
		Assert.True(QuestHelper.IsGetWeekendQuestAllReward());
		EnterWorld();
		if (!QuestHelper.IsShowWeekendQuest()) Scene.ShowPopup("WeekendQuestAlertPopup", WEEKEND_QUEST_ALERT_TYPE.QUEST_COMPLETE);
		CloseUntil("WeekendQuestAlertPopup");
		Player.Command("tap WeekendQuestAlertPopupHandler.CoOnClickGet jewelBox/jewelBoxIdle");
		Player.Command("tap WeekendQuestAlertPopupHandler.CoOnClickGet jewelBox/jewelBoxIdle");
		Engine.Run(8f);
		Assert.DoesNotContain("WeekendQuestAlertPopup", Popups());
		Assert.DoesNotContain("WeekendQuestPopup", Popups());
		foreach (var r in rewards)
			Assert.Equal(r.rewardCount, Wallet.GetItemCount(CalendarPopupHandler.GetRewardKey((CALENDAR_ITEM_TYPE)r.typeNumber)));
		Assert.False(QuestHelper.HasReward());
		Assert.True(QuestHelper.IsGetWeekendQuestAllReward());
		Assert.Empty(Engine.Errors);
	}
}
