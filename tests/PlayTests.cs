/*
 * Plays single levels in the play scene and checks the rules of a move, running out of moves, paid
 * continues, winning, pausing, failing and the free booster. Tests that change goals or move
 * limits use a copy of level 1 made by a JSON round trip, so the changed values reach only the
 * level being played. Colours snapshots the 9x9 board so that a swap which is undone, or a pause,
 * can be compared cell by cell. Moves are made through FindSwipe from the base class, which
 * chooses a swap that makes a line or one that makes none.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PriveLio;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class PlayTests : WorldTest
{
	/// <summary>The colour of each cell, row by row.</summary>
	static int[] Colors() { return Enumerable.Range(0, 81).Select(i => GM[i % 9, i / 9].Piece.ColorIndex).ToArray(); }

	/// <summary>A copy of level 1 to change, so that the shared tree stays as loaded.</summary>
	static Data.Level Level1()
	{
		// Serializing the loaded level and reading it back gives a separate object whose fields
		// can be changed.
		var level = JsonFx.Json.JsonReader.Deserialize<Data.Level>(JsonFx.Json.JsonWriter.Serialize(Root.themes[0].levels[0]));
		// The copy is given index 1, so a win with it writes the record of the first level, as the
		// record test checks.
		level.GlobalIndex = 1;
		return level;
	}

	[Fact]
	public void AMatchingSwapClearsScoresAndCostsAMoveAndOneThatDoesNotIsUndone()
	{
		Play(Root.themes[0].levels[0]);
		// A line elsewhere on the board does not keep a swap that makes none of its own.
		foreach (var b in new[] { GM[0, 8], GM[1, 8], GM[2, 8] }) b.Piece.ColorIndex = GM[3, 8].Piece.ColorIndex == 0 ? 1 : 0;
		var before = Colors();
		// A swap that makes no line is answered with "no swap". The board stays as it was, and
		// level 1's 25 moves are not reduced.
		Assert.Equal("no swap", Player.Command(FindSwipe(false)));
		Assert.Equal(before, Colors());
		Assert.Equal(25, GM.RemainingMoves);

		Assert.Equal("", Player.Command(FindSwipe(true)));
		Assert.Equal(24, GM.RemainingMoves);
		// A line clears at least three pieces, so the score is at least three times the per-piece
		// score.
		Assert.True(GM.Score >= 3 * GameManager.ScorePerPiece);
		Assert.True(GM.JewelMatchCounts.Sum() >= 3);
		Assert.Equal("24", Find<PlayOverlayHandler>().movesText.text);
		Assert.All(GM.Boards, b => Assert.True(b.IsFilled));
		Assert.Empty(GM.FindMatches());
	}

	[Fact]
	public void RunningOutOfMovesLosesAndAPaidContinueAddsMovesForThirtyCoins()
	{
		var level = Level1();
		// Two moves and a goal of 500 pieces of the first colour make sure the game ends because
		// the moves run out.
		level.allowedMoves = 2;
		level.numToGet = new[] { 500, 0, 0, 0, 0, 0 };
		// 40 coins, less the 30 that a continue costs, leave the 10 checked below.
		Wallet.Gain("coin", 40, "test");
		Play(level);
		Player.Command(FindSwipe(true));
		Player.Command(FindSwipe(true));
		Engine.Run(1f);
		Assert.Equal(GAMEOVER_REASON.MOVE, GM.GameoverReason);
		Assert.Equal("ContinuePopup", Scene.CurrentPopup().name);

		Player.Command("tap ContinuePopupHandler.OnClickContinue");
		// The video button takes no press while the paid continue closes the popup.
		Player.Command("tap ContinuePopupHandler.OnClickRewardVideoButton");
		Engine.Run(2f);
		Assert.DoesNotContain("rewarded video", log.ToString());
		Assert.False(Scene.IsPopupOpen());
		Assert.Equal(10, Wallet.GetItemCount("coin"));
		Assert.Equal(JMF_GAMESTATE.PLAY, GM.State);
		// Both of the original moves were spent, so the moves left are exactly the ones the
		// continue added.
		Assert.Equal(GameManager.ExtraMoves, GM.RemainingMoves);
		Assert.Equal(1, GM.CountinueCount);
	}

	[Fact]
	public void MeetingTheGoalsWinsAndWritesTheRecord()
	{
		var level = Level1();
		// One piece of each of three colours is a goal that PlayOut's line swipes reach.
		level.numToGet = new[] { 1, 1, 1, 0, 0, 0 };
		Play(level);
		PlayOut();
		// Initialize reads the saved records again, so the checks below test what was written to
		// storage.
		Root.Initialize();
		Assert.True(Root.themes[0].levels[0].record.Cleared);
		Assert.True(Root.themes[0].levels[0].record.Grade >= 1);
		Assert.Equal(1, Root.gameData.record.RecentPlayedLevel);
		Assert.True(Root.themes[0].levels[1].Opened);
		CloseUntil("ClearPopup");
		Assert.Equal("ClearPopup", Scene.CurrentPopup().name);
	}

	[Fact]
	public void TheFreeBoosterIsTheOneInTheChosenSlot()
	{
		Cleared(10, 3);
		// One straight failure on level 11, which is then made the most recent level played, sets
		// up the ready popup to offer its free booster.
		Root.themes[0].levels[10].record.StraightFailCount = 1;
		Root.themes[0].levels[10].SaveContext();
		Root.gameData.record.RecentPlayedLevel = 11;
		Root.gameData.SaveContext();
		EnterWorld();
		CloseUntil("none");
		Player.Command("tap LevelItem@11.OnClick");
		Player.Command("tap PlayReadyPopupHandler.OnClickRewardVideoButton");
		// The reward video grants one extra move and no lollipop bomb.
		Assert.Equal(1, Wallet.GetItemCount("extra_move"));
		Assert.Equal(0, Wallet.GetItemCount("bomb_lollipop"));
	}

	[Fact]
	public void PauseResumesTheSameBoardOrQuitsToTheMap()
	{
		Play(Root.themes[0].levels[0]);
		var before = Colors();
		Player.Command("back");
		Assert.Equal("PausePopup", Scene.CurrentPopup().name);
		Assert.Equal(JMF_GAMESTATE.PAUSE, GM.State);
		Tap("PausePopupHandler.OnClickResume");
		Assert.Equal(JMF_GAMESTATE.PLAY, GM.State);
		// Resuming keeps every cell's colour exactly as it was before the pause.
		Assert.Equal(before, Colors());
		Player.Command("back");
		Tap("PausePopupHandler.OnClickQuit");
		Engine.Run(3f);
		Assert.Equal("WorldScene", Scene.CurrentScene());
	}

	[Fact]
	public void TheFailPopupReplaysTheLevelOrGoesBackToTheMap()
	{
		var level = Level1();
		level.allowedMoves = 1;
		level.numToGet = new[] { 500, 0, 0, 0, 0, 0 };
		Play(level);
		// In round 0 the test replays from the fail popup, and in round 1 it leaves for the map.
		// The copy's StraightFailCount counts each failure, 1 and then 2.
		for (int round = 0; round < 2; round++)
		{
			Player.Command(FindSwipe(true));
			Engine.Run(1f);
			Tap("ContinuePopupHandler.OnClickQuit");
			Assert.Equal("FailPopup", Scene.CurrentPopup().name);
			Assert.Equal(round + 1, level.StraightFailCount);
			if (round == 0)
			{
				Tap("FailPopupHandler.OnClickReplay");
				Engine.Run(2f);
				Assert.Equal(JMF_GAMESTATE.PLAY, GM.State);
				// The replay starts the level again with the copy's single allowed move.
				Assert.Equal(1, GM.RemainingMoves);
			}
		}
		Tap("FailPopupHandler.OnClickLevel");
		Engine.Run(3f);
		Assert.Equal("WorldScene", Scene.CurrentScene());
	}

	/// <summary>Level 10's ready popup unlocks extra moves, gives four to try and points at them;
	/// the one taken adds its moves to the game.</summary>
	[Fact]
	public void LevelTenUnlocksExtraMovesAndGivesFourToTry()
	{
		// With nine levels cleared, level 10 is the next one open on the map.
		Cleared(9, 3);
		EnterWorld();
		CloseUntil("none");
		Tap("LevelItem@10.OnClick");
		var ready = Live<PlayReadyPopupHandler>();
		Assert.Equal(4, Wallet.GetItemCount("extra_move"));
		Assert.True(ready.tutorialRoot.activeSelf);
		Assert.Equal(BOOST_ITEM_TYPE.EXTRA_MOVE, ready.items[0].type);
		// Initializing again shows that the unlock was saved, not only held in memory.
		Root.Initialize();
		Assert.True(Root.gameData.record.ExtraMoveUnlocked);
		Tap("PlayReadyPopupHandler.OnClickMask");
		Tap("PlayReadyPopupHandler.OnClickPlay");
		Engine.Run(4f);
		// One of the four extra moves was used, and it added GameManager.ExtraMoves to level 10's
		// allowed moves.
		Assert.Equal(3, Wallet.GetItemCount("extra_move"));
		Assert.Equal(Root.themes[0].levels[9].allowedMoves + GameManager.ExtraMoves, GM.RemainingMoves);
	}
}
