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
	public void CalendarGivesTheDaysRewardOnceAndNotAgainThatDay()
	{
		Scene.ShowPopup("CalendarPopup");
		Engine.Run(1f);
		Player.Command("tap CalendarPopupHandler.OnClickGet btnGet");
		Assert.Equal(20, Wallet.GetItemCount("coin"));
		Assert.Equal(1, PlayerPrefs.GetInt("dailyRewardIndex"));
		Assert.Equal(DateTime.Today.AddDays(1), DateTime.Parse(PlayerPrefs.GetString("dailyRewardDate")));
		Assert.False(Scene.IsPopupOpen());
		// The game is started again: the coins are kept.
		Player.Quit();
		Engine.Reset();
		Wallet.Load();
		Assert.Equal(20, Wallet.GetItemCount("coin"));
		Player.Start();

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
	/// <summary>The week the stored quest progress belongs to: this week's Monday.</summary>
	static string Week { get { return DateTime.Today.AddDays(-(((int)DateTime.Today.DayOfWeek + 6) % 7)).ToString("yyyyMMdd"); } }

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
		PlayerPrefs.SetString("QuestHelper.Weekend", "{\"week\":\"" + Week + "\",\"questNumber\":3,\"collectCount\":0,\"totalCount\":100,\"rewardedCount\":2,\"shown\":true}");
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

	/// <summary>The quest of the day, as the map announces it: on a weekend the weekend event and its
	/// quest, on other days the weekday quest.</summary>
	[Fact]
	public void TheMapAnnouncesTheQuestOfTheDay()
	{
		Cleared(50, 3);
		EnterWorld();
		if (QuestHelper.IsShowWeekendQuest())
		{
			Assert.Equal("WeekendQuestPopup", Scene.CurrentPopup().name);
			Assert.Equal("0/" + QuestHelper.GetEvent().quests[0].quantity, Live<WorldOverlayHandler>().weekendCollect.text);
			Assert.DoesNotContain("WeekdaysQuestPopup", Popups());
		}
		else
		{
			Assert.Equal("WeekdaysQuestPopup", Scene.CurrentPopup().name);
			Assert.DoesNotContain("WeekendQuestPopup", Popups());
			Tap("WeekdaysQuestPopupHandler.OnClickPlay");
			Engine.Run(3f);
			Assert.Equal("WeekdaysQuestScene", Scene.CurrentScene());
		}
		EnterWorld();
		Assert.DoesNotContain("WeekendQuestPopup", Popups());
		Assert.DoesNotContain("WeekdaysQuestPopup", Popups());
	}

	/// <summary>The weekday quest from its scene: a cleared level opens the next, a failed one sends
	/// the quest back to its first level.</summary>
	[Fact]
	public void TheWeekdayQuestOpensTheNextLevelAfterAWinAndStartsOverAfterAFail()
	{
		Cleared(60, 3);
		PlayerPrefs.SetString("QuestHelper.Weekdays", "{\"week\":\"" + Week + "\",\"levels\":[10,20,30,40,50],\"states\":[1,0,0,0,0],\"fails\":0,\"rewarded\":false,\"shown\":true}");
		QuestHelper.WeekdaysInit();
		var levels = QuestHelper.GetWeekdaysLevels().Keys.ToList();
		var goals = levels.Select(l => l.numToGet).ToList();
		try
		{
			levels[0].numToGet = new[] { 1, 1, 1, 0, 0, 0 };
			levels[1].numToGet = new[] { 500, 0, 0, 0, 0, 0 };
			Player.Start();
			Engine.Run(2f);
			Scene.ChangeUnityScene("WeekdaysQuestScene", "WeekdaysQuestScene", "NONE", "Loading");
			Engine.Run(4f);
			Tap("QuestLevelItem@1.OnClick");
			Tap("WeekdaysQuestReadyPopupHandler.OnClickPlay");
			Engine.Run(3f);
			PlayOut();
			CloseUntil("ClearPopup");
			Tap("ClearPopupHandler.OnClickNext");
			Engine.Run(6f);
			Assert.Equal(new[] { 2, 1, 0, 0, 0 }, QuestHelper.GetWeekdaysLevels().Values);
			Assert.Equal("WeekdaysQuestReadyPopup", Scene.CurrentPopup().name);

			Tap("WeekdaysQuestReadyPopupHandler.OnClickPlay");
			Engine.Run(3f);
			PlayOut();
			Tap("ContinuePopupHandler.OnClickQuit");
			Tap("WeekdaysQuestPopupHandler.OnClickClose");
			Assert.Equal("WeekdaysQuestFailPopup", Scene.CurrentPopup().name);
			Assert.Equal(new[] { 1, 0, 0, 0, 0 }, QuestHelper.GetWeekdaysLevels().Values);
			Assert.Equal(1, QuestHelper.GetWeekdaysQuestFailCount());
		}
		finally
		{
			for (int i = 0; i < levels.Count; i++) levels[i].numToGet = goals[i];
		}
	}
}
