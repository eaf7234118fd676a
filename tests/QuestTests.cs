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
	[Fact]
	public void ClaimingAFinishedWeekendQuestAddsBothRewardsOnce()
	{
		var monday = DateTime.Today.AddDays(-(((int)DateTime.Today.DayOfWeek + 6) % 7));
		PlayerPrefs.SetString("QuestHelper.Weekend", "{\"week\":\"" + monday.ToString("yyyyMMdd") + "\",\"questNumber\":1,\"collectCount\":5,\"totalCount\":35,\"rewardedCount\":0,\"shown\":true}");
		QuestHelper.Init();
		Assert.True(QuestHelper.HasReward());
		var rewards = QuestHelper.GetEvent().quests[0].rewardItems;
		Player.Start();
		Scene.ShowPopup("WeekendQuestAlertPopup", WEEKEND_QUEST_ALERT_TYPE.QUEST_COMPLETE);
		Engine.Run(1f);
		Player.Command("tap WeekendQuestAlertPopupHandler.CoOnClickGet jewelBox/jewelBoxIdle");
		Player.Command("tap WeekendQuestAlertPopupHandler.CoOnClickGet jewelBox/jewelBoxIdle");
		Engine.Run(8f);
		Assert.False(Scene.IsPopupOpen());
		foreach (var r in rewards)
			Assert.Equal(r.rewardCount, Wallet.GetItemCount(CalendarPopupHandler.GetRewardKey((CALENDAR_ITEM_TYPE)r.typeNumber)));
		Assert.False(QuestHelper.HasReward());
		Assert.False(QuestHelper.IsGetWeekendQuestAllReward());
	}
}
