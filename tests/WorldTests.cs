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
		Root.currentTheme = null;
		Root.Initialize();
	}

	protected static void Cleared(int levels, int grade)
	{
		foreach (var level in Root.themes.SelectMany(t => t.levels).Take(levels))
		{
			level.record.Cleared = true;
			level.record.Grade = grade;
			level.SaveContext();
		}
	}

	protected static void EnterWorld(string moveType = "NONE")
	{
		Player.Start();
		Engine.Run(2f);
		Scene.ChangeUnityScene("WorldScene", "WorldScene", new Dictionary<string, object> { { "moveType", moveType } }, "Loading");
		Engine.Run(5f);
	}

	/// <summary>Closes the popups in the way with Back, as they come, until the named one is on top or
	/// none has come for three seconds.</summary>
	protected static void CloseUntil(string name)
	{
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
}

public class WorldTests : WorldTest
{
	[Fact]
	public void EnteringTheMapPlacesThePlayerOnTheLastOpenedLevelWithTheTotals()
	{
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
}
