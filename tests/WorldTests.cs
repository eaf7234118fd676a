/*
 * Base class for tests that start from saved progress and move through the map and play scenes as
 * a player does. The constructor loads the wallet and initializes the shared data tree. Cleared
 * writes records, EnterWorld and Play change scenes, and Tap and CloseUntil handle popups.
 * FindSwipe reads the board's colours and looks for a swap, to the right or down, that makes a
 * line of three or more or one that makes none. PlayOut repeats line swipes until the game leaves
 * play.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PriveLio;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>Saved progress, then the map entered from the title as the player does.</summary>
public abstract class WorldTest : PlayerTest
{
	protected static Data.Root Root { get { return DataContainer<Data.Root>.Data; } }

	protected WorldTest()
	{
		Wallet.Load();
		// Clears the current theme of the shared tree before Initialize, so a test does not start
		// with a theme chosen by an earlier one.
		Root.currentTheme = null;
		Root.Initialize();
	}

	protected static void Cleared(int levels, int grade)
	{
		// Takes the first `levels` levels across all themes in order, so counts above 15 go past
		// the first theme.
		foreach (var level in Root.themes.SelectMany(t => t.levels).Take(levels))
		{
			level.record.Cleared = true;
			level.record.Grade = grade;
			level.SaveContext();
		}
	}

	/// <summary>The map entered as the title's Start or a finished level enters it.</summary>
	protected static void EnterWorld(string moveType = "NONE", string fromPopup = null)
	{
		Player.Start();
		Engine.Run(2f);
		var param = new Dictionary<string, object> { { "moveType", moveType } };
		// fromPopup is added only when it is given. Without it, the map gets moveType alone.
		if (fromPopup != null) param.Add("fromPopup", fromPopup);
		Scene.ChangeUnityScene("WorldScene", "WorldScene", param, "Loading");
		Engine.Run(5f);
	}

	/// <summary>The open popups, then the queued ones.</summary>
	protected static string[] Popups() { return Scene.OpenPopups().Concat(Scene.QueuedPopups()).ToArray(); }

	/// <summary>
	/// An empty command result means the tap found its target. The two-second run lets the tap's
	/// popup or scene settle.
	/// </summary>
	protected static void Tap(string line) { Assert.Equal("", Player.Command("tap " + line)); Engine.Run(2f); }

	/// <summary>Closes the popups in the way with Back, as they come, until the named one is on top or
	/// none has come for three seconds.</summary>
	protected static void CloseUntil(string name)
	{
		// idle counts seconds with no popup open and is reset after each Back. The loop stops
		// after three idle seconds, after 30 tries, or when the named popup is on top.
		for (int idle = 0, tries = 0; idle < 3 && tries < 30 && Scene.CurrentPopup().name != name; tries++)
		{
			if (Scene.IsPopupOpen()) { Player.Command("back"); idle = 0; }
			else idle++;
			Engine.Run(1f);
		}
	}

	/// <summary>The play scene entered with the level, as the ready popup's Play does.</summary>
	protected static void Play(Data.Level level)
	{
		Player.Start();
		Engine.Run(2f);
		Scene.ChangeUnityScene("PlayScene", "PlayScene", level, "Loading");
		Engine.Run(4f);
		Assert.Equal(JMF_GAMESTATE.PLAY, JMFUtils.GM.State);
	}

	protected static T Live<T>() where T : UnityEngine.Object { return Find<T>(); }

	protected static GameManager GM { get { return JMFUtils.GM; } }

	/// <summary>
	/// Only right and down are tried, so each pair of neighbours is checked once.
	/// </summary>
	static readonly (string name, int dx, int dy)[] Directions = { ("right", 1, 0), ("down", 0, 1) };

	/// <summary>
	/// Cells off the 9x9 board read as -1, the same value used for cells without a matchable piece.
	/// </summary>
	static int ColorAt(int[,] c, int x, int y) { return x < 0 || y < 0 || x > 8 || y > 8 ? -1 : c[x, y]; }

	/// <summary>
	/// Counts the run of the cell's colour through it in both directions, itself included. For
	/// example, a row of colours 2,2,2 around x gives h = 3, which is a line. A colour of -1 is
	/// never a line.
	/// </summary>
	static bool Line(int[,] c, int x, int y)
	{
		int color = c[x, y];
		if (color < 0) return false;
		int h = 1, v = 1;
		for (int i = x - 1; ColorAt(c, i, y) == color; i--) h++;
		for (int i = x + 1; ColorAt(c, i, y) == color; i++) h++;
		for (int i = y - 1; ColorAt(c, x, i) == color; i--) v++;
		for (int i = y + 1; ColorAt(c, x, i) == color; i++) v++;
		return h >= 3 || v >= 3;
	}

	/// <summary>A swipe of two jewels that makes a line (or, asked for, one that makes none), found
	/// by looking at the board.</summary>
	protected static string FindSwipe(bool matching)
	{
		var c = new int[9, 9];
		for (int x = 0; x < 9; x++)
			for (int y = 0; y < 9; y++)
				c[x, y] = GM[x, y].IsFilled && GM[x, y].PD.IsMatchable ? GM[x, y].Piece.ColorIndex : -1;
		for (int x = 0; x < 9; x++)
			for (int y = 0; y < 9; y++)
				foreach (var d in Directions)
				{
					int nx = x + d.dx, ny = y + d.dy;
					// Skips pairs that run off the board, pairs that are not both normal pieces,
					// and pairs of the same colour, since swapping those changes nothing.
					if (nx > 8 || ny > 8 || !(GM[x, y].PD is NormalPiece) || !(GM[nx, ny].PD is NormalPiece) || c[x, y] == c[nx, ny]) continue;
					// Swaps the two colours in the copy, tests both cells for a line, then swaps
					// them back so the next pair sees the real board.
					var t = c[x, y]; c[x, y] = c[nx, ny]; c[nx, ny] = t;
					bool line = Line(c, x, y) || Line(c, nx, ny);
					t = c[x, y]; c[x, y] = c[nx, ny]; c[nx, ny] = t;
					// Returns the first pair that fits, scanning x, then y, then right before
					// down.
					if (line == matching) return "swipe " + x + " " + y + " " + d.name;
				}
		// Returned when no pair on the board fits.
		return null;
	}

	/// <summary>Swipes lines until the game is no longer in play.</summary>
	protected static void PlayOut()
	{
		// At most 60 swipes are made, so a level that does not end still stops the loop.
		for (int i = 0; i < 60 && GM.State == JMF_GAMESTATE.PLAY; i++) Player.Command(FindSwipe(true));
		Engine.Run(2f);
	}
}

public class WorldTests : WorldTest
{
	[Fact]
	public void EnteringTheMapPlacesThePlayerOnTheLastOpenedLevelWithTheTotals()
	{
		// Twelve levels at three stars each give 36 stars, and the marker stands at level 13, the
		// next one open.
		Cleared(12, 3);
		EnterWorld();
		var overlay = Live<WorldOverlayHandler>();
		Assert.Equal("36", overlay.totalStarCount.text);
		Assert.Equal("0", overlay.coinCount.text);
		var me = Live<WorldSceneHandler>().ME.transform.position;
		var item = UnityEngine.Object.FindObjectsOfType<LevelItem>().Single(l => l.number.text == "13");
		Assert.True(Vector3.Distance(item.transform.position, me) < 0.5f, me + " is not at level 13, " + item.transform.position);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void EpisodeGateOpensWithEnoughStarsAndRefusesBelow()
	{
		// At one star per level, tapping level 11 shows the purchase popup and the next episode
		// stays closed. At two stars per level, the same tap reaches the ready popup and the
		// episode is saved as opened.
		Cleared(10, 1);
		EnterWorld();
		CloseUntil("none");
		Assert.Equal("", Player.Command("tap LevelItem@11.OnClick"));
		Assert.Equal("EpisodePurchasePopup", Scene.CurrentPopup().name);
		Assert.Equal("5", Live<EpisodePurchasePopupHandler>().requireStarCountText.text);
		Assert.False(Root.themes[0].episodes[1].record.IsOpened);
		Scene.ClosePopup("EpisodePurchasePopup", false);
		Engine.Run(1f);

		Cleared(10, 2);
		Root.Initialize();
		Player.Command("tap LevelItem@11.OnClick");
		Assert.Equal("PlayReadyPopup", Scene.CurrentPopup().name);
		Root.Initialize();
		Assert.True(Root.themes[0].episodes[1].record.IsOpened);
	}

	[Fact]
	public void EpisodeChestPaysOnce()
	{
		Cleared(10, 3);
		// MOVE entry after ten cleared levels leads to the episode chest, which pays 50 coins
		// once. Entering again shows no chest and leaves the coins unchanged.
		EnterWorld("MOVE");
		Engine.Run(4f);
		CloseUntil("EpisodeClearPopup");
		Assert.Equal("EpisodeClearPopup", Scene.CurrentPopup().name);
		Player.Command("tap EpisodeClearPopupHandler.OnClickOK");
		Engine.Run(3f);
		Assert.Equal(50, Wallet.GetItemCount("coin"));
		Root.Initialize();
		Assert.True(Root.themes[0].episodes[0].record.GainedReward);

		EnterWorld("MOVE");
		Engine.Run(4f);
		CloseUntil("EpisodeClearPopup");
		Assert.NotEqual("EpisodeClearPopup", Scene.CurrentPopup().name);
		Assert.Equal(50, Wallet.GetItemCount("coin"));
	}

	[Fact]
	public void AThemeChosenOnTheMinimapStaysShown()
	{
		Cleared(180, 3);
		EnterWorld();
		CloseUntil("none");
		Player.Command("tap MinimapItem@T04.OnClickButton");
		Engine.Run(3f);
		var shown = UnityEngine.Object.FindObjectsOfType<LevelItem>().Select(l => int.Parse(l.number.text)).ToList();
		// Choosing T04 shows levels 46 to 135.
		Assert.Equal(46, shown.Min());
		Assert.Equal(135, shown.Max());
	}

	[Fact]
	public void TheMapShowsTheCoinsThatTheStartUpCalendarPays()
	{
		Cleared(12, 3);
		EnterWorld();
		CloseUntil("CalendarPopup");
		Player.Command("tap CalendarPopupHandler.OnClickGet btnGet");
		Assert.Equal(20, Wallet.GetItemCount("coin"));
		Assert.Equal("20", Live<WorldOverlayHandler>().coinCount.text);
	}

	[Fact]
	public void OverlayButtonsOpenTheirPopupsAndScenes()
	{
		Cleared(12, 3);
		EnterWorld();
		CloseUntil("none");
		// Maps each overlay handler method to the popup it must open. Each popup is closed before
		// the next button is tapped.
		var buttons = new Dictionary<string, string> {
			{ "OnClickCoinStore", "StorePopup" }, { "OnClickSetting", "SettingPopup" }, { "OnClickGameService", "GameServicePopup" },
			{ "OnClickWeekendQuest", "WeekendQuestPopup" }, { "OnClickCalendar", "CalendarPopup" }, { "OnClickItemInventory", "ItemInventoryPopup" },
			{ "OnClickCPButton", "Lollipop2Popup" }, { "OnClickDataSync", "DataSyncConnectPopup" }, { "OnClickEasterSale", "EasterSalePopup" },
			{ "OnClickMegaSale", "MegaSalePopup" }, { "OnClick60PerOffCoinsSale1", "SixtyPercentOffCoinsSale1Popup" },
			{ "OnClick60PerOffCoinsSale2", "SixtyPercentOffCoinsSale2Popup" }, { "OnClickStarterPack", "StarterPackPopup" },
			{ "OnClickWeekendSale", "WeekendSalePopup" }, { "OnClickSweetTasteBox", "SweetTasteBoxPopup" }
		};
		foreach (var button in buttons)
		{
			Tap("WorldOverlayHandler." + button.Key);
			Assert.Equal(button.Value, Scene.CurrentPopup().name);
			Scene.ClosePopup(button.Value);
			Engine.Run(1f);
		}
		Tap("WorldOverlayHandler.OnClickWeekdaysQuest");
		Engine.Run(3f);
		Assert.Equal("WeekdaysQuestScene", Scene.CurrentScene());
		Player.Command("back");
		Engine.Run(3f);
		Tap("WorldOverlayHandler.OnClickBack");
		Engine.Run(3f);
		Assert.Equal("MainScene", Scene.CurrentScene());
		Assert.Empty(Engine.Errors);
	}

	/// <summary>After an update the notice comes first; the sales and the calendar follow it in
	/// turn, each as the one before closes.</summary>
	[Fact]
	public void StartUpPopupsComeOneByOneBehindTheUpdateNotice()
	{
		// A stored version of "0.9" makes the update notice come first.
		PlayerPrefs.SetString("PriveLio.Profile.Version", "0.9");
		Cleared(12, 3);
		EnterWorld();
		Assert.Equal(new[] { "NoticePopup" }, Popups());
		var expected = new List<string> { "NoticePopup", "SixtyPercentOffCoinsSale1Popup", "SweetTasteBoxPopup", "CalendarPopup" };
		// On a weekend the weekend sale comes third, after the 60%-off sale.
		if (Live<WorldOverlayHandler>().IsWeekEnd) expected.Insert(2, "WeekendSalePopup");
		var seen = new List<string>();
		// The cap of ten ends the loop if popups keep coming.
		while (Scene.IsPopupOpen() && seen.Count < 10)
		{
			seen.Add(Scene.CurrentPopup().name);
			Player.Command("back");
			Engine.Run(1f);
		}
		Assert.Equal(expected, seen);
		Assert.Equal(Director.UPDATE_POPUP_VALUE, PlayerPrefs.GetInt("UpdatePopupSaw"));
	}

	[Fact]
	public void ClearingTheLastLevelOfAThemeOpensTheNextAndTheMarkerWalksIntoIt()
	{
		// Fifteen cleared levels are all of the first theme, so the chest's OK opens the second
		// theme.
		Cleared(15, 3);
		EnterWorld("MOVE");
		Engine.Run(4f);
		CloseUntil("EpisodeClearPopup");
		Tap("EpisodeClearPopupHandler.OnClickOK");
		Engine.Run(3f);
		Root.Initialize();
		Assert.True(Root.themes[1].record.IsOpened);
		Assert.Contains("achievement.unlock." + Root.themes[1].id, log.ToString());
		var me = Live<WorldSceneHandler>().ME.transform.position;
		var item = UnityEngine.Object.FindObjectsOfType<LevelItem>().Single(l => l.number.text == "16");
		Assert.True(Vector3.Distance(item.transform.position, me) < 0.5f, me + " is not at level 16, " + item.transform.position);
	}

	[Fact]
	public void TheLastEpisodeIsAnnouncedOnceAt970Levels()
	{
		// Clearing 970 levels brings the last-episode popup, which is saved as seen and not shown
		// again.
		Cleared(970, 3);
		EnterWorld();
		CloseUntil("LastEpisodePopup");
		Assert.Equal("LastEpisodePopup", Scene.CurrentPopup().name);
		Assert.Equal(1, PlayerPrefs.GetInt("lastepisode"));
		EnterWorld();
		Assert.DoesNotContain("LastEpisodePopup", Popups());
	}

	[Fact]
	public void TheLollipopPopupShowsOnceAfterTheClearOfLevel575()
	{
		Cleared(575, 3);
		EnterWorld("MOVE", "CLEARPOPUP");
		CloseUntil("Lollipop2Popup");
		Assert.Equal("Lollipop2Popup", Scene.CurrentPopup().name);
		EnterWorld("MOVE", "CLEARPOPUP");
		CloseUntil("Lollipop2Popup");
		Assert.NotEqual("Lollipop2Popup", Scene.CurrentPopup().name);
	}

	/// <summary>An episode chest of the second theme asks whether the game is fun: yes leads to the
	/// rating, and Rate keeps that it is rated; on another run, no leads to the feedback form.</summary>
	[Fact]
	public void TheFunQuestionLeadsToTheRatingOrToFeedback()
	{
		Cleared(25, 3);
		EnterWorld("MOVE");
		CloseUntil("EpisodeClearPopup");
		Tap("EpisodeClearPopupHandler.OnClickOK");
		Assert.Equal("HavingFunPopup", Scene.CurrentPopup().name);
		Engine.Run(1f);
		Tap("HavingFunPopupHandler.OnClickYes");
		Assert.Equal("RatePopup", Scene.CurrentPopup().name);
		Tap("RatePopupHandler.OnClickRate");
		Assert.Equal("ThankyouPopup", Scene.CurrentPopup().name);
		Root.Initialize();
		Assert.True(Root.gameData.record.Rated);

		// Resetting the rating and the Director flag lets the fun question be asked again at the
		// next chest.
		Root.gameData.record.Rated = false;
		Root.gameData.SaveContext();
		Director.ExposuredRate = false;
		Cleared(35, 3);
		EnterWorld("MOVE");
		CloseUntil("EpisodeClearPopup");
		Tap("EpisodeClearPopupHandler.OnClickOK");
		Engine.Run(1f);
		Tap("HavingFunPopupHandler.OnClickNO");
		Assert.Equal("SendFeedbackPopup", Scene.CurrentPopup().name);
		Tap("SendFeedbackPopupHandler.OnClickYes");
		Assert.Contains("Share: feedback form", log.ToString());
	}

	[Fact]
	public void SettingsKeepAToggleAndTheirButtonConnectsThenLogsOut()
	{
		Cleared(1, 3);
		EnterWorld();
		CloseUntil("none");
		Tap("WorldOverlayHandler.OnClickSetting");
		// Turns sound effects off, and the value must still read back after the restart.
		Tap("SettingPopupHandler.OnToggleSFX formNotEu/Items/SFX");
		// The game is started again: the setting is read back.
		Player.Quit();
		Engine.Reset();
		EnterWorld();
		CloseUntil("none");
		Tap("WorldOverlayHandler.OnClickSetting");
		var form = Live<SettingPopupHandler>().formNotEu.transform;
		Assert.False(form.Find("Items/SFX").GetComponent<tk2dUIToggleButton>().IsOn);

		Tap("SettingPopupHandler.OnClickConnect");
		Assert.Equal("DataSyncSaveLoadPopup", Scene.CurrentPopup().name);
		// Connecting stores the user id. Pressing the button again logs out and removes it.
		Assert.True(PlayerPrefs.HasKey("DATASYNC_FB_USERID"));
		Player.Command("back");
		Assert.True(form.Find("Items/Disconnect").gameObject.activeSelf);
		Tap("SettingPopupHandler.OnClickConnect");
		Assert.False(PlayerPrefs.HasKey("DATASYNC_FB_USERID"));
		Assert.True(form.Find("Items/Connect").gameObject.activeSelf);
	}

	[Fact]
	public void TheLeaderboardReportsTheBestScoreOfTheClearedLevels()
	{
		Cleared(3, 3);
		// Only the second level has a score, so 4200 is the best one reported and saved.
		Root.themes[0].levels[1].record.Score = 4200;
		Root.themes[0].levels[1].SaveContext();
		EnterWorld();
		CloseUntil("none");
		Tap("WorldOverlayHandler.OnClickGameService");
		Tap("GameServicePopupHandler.OnClickLeaderboard");
		Assert.Contains("Social: score 4200 reported to com.privelio.ap.lollipopmatch3.leaderboard.highscore", log.ToString());
		Root.Initialize();
		Assert.Equal(4200, Root.gameData.record.BestScore);
	}

	[Fact]
	public void TheInventoryBadgesTheItemsJustRewardedUntilItIsSeen()
	{
		Cleared(12, 3);
		// Starting the calendar at index 1 gives a reward that the inventory marks with "+1" on
		// its first badge. The badge goes away once the inventory has been opened.
		PlayerPrefs.SetInt("dailyRewardIndex", 1);
		EnterWorld();
		CloseUntil("CalendarPopup");
		Tap("CalendarPopupHandler.OnClickGet btnGet");
		var overlay = Live<WorldOverlayHandler>();
		Assert.True(overlay.itemInventoryWarnning.activeSelf);
		Tap("WorldOverlayHandler.OnClickItemInventory");
		var inventory = Live<ItemInventoryPopupHandler>();
		Assert.True(inventory.badges[0].activeSelf);
		Assert.Equal("+1", inventory.badgeTexts[0].text);
		Assert.False(inventory.badges[1].activeSelf);
		Player.Command("back");
		Tap("WorldOverlayHandler.OnClickItemInventory");
		Assert.False(inventory.badges[0].activeSelf);
	}
}
