using System;
using System.Collections.Generic;
using System.Linq;
using PriveLio;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class PlayTests : WorldTest
{
	static GameManager GM { get { return JMFUtils.GM; } }

	static readonly (string name, int dx, int dy)[] Directions = { ("right", 1, 0), ("down", 0, 1) };

	static int ColorAt(int[,] c, int x, int y) { return x < 0 || y < 0 || x > 8 || y > 8 ? -1 : c[x, y]; }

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

	/// <summary>A swipe that makes a line (or, asked for, one that makes none), found by looking.</summary>
	static string FindSwipe(bool matching)
	{
		var c = new int[9, 9];
		for (int x = 0; x < 9; x++)
			for (int y = 0; y < 9; y++)
				c[x, y] = GM[x, y].IsFilled && GM[x, y].PD is NormalPiece ? GM[x, y].Piece.ColorIndex : -1;
		for (int x = 0; x < 9; x++)
			for (int y = 0; y < 9; y++)
				foreach (var d in Directions)
				{
					int nx = x + d.dx, ny = y + d.dy;
					if (nx > 8 || ny > 8 || c[x, y] < 0 || c[nx, ny] < 0 || c[x, y] == c[nx, ny]) continue;
					var t = c[x, y]; c[x, y] = c[nx, ny]; c[nx, ny] = t;
					bool line = Line(c, x, y) || Line(c, nx, ny);
					t = c[x, y]; c[x, y] = c[nx, ny]; c[nx, ny] = t;
					if (line == matching) return "swipe " + x + " " + y + " " + d.name;
				}
		return null;
	}

	/// <summary>A copy of level 1 to change, so that the shared tree stays as loaded.</summary>
	static Data.Level Level1()
	{
		var level = JsonFx.Json.JsonReader.Deserialize<Data.Level>(JsonFx.Json.JsonWriter.Serialize(Root.themes[0].levels[0]));
		level.GlobalIndex = 1;
		return level;
	}

	[Fact]
	public void AMatchingSwapClearsScoresAndCostsAMoveAndOneThatDoesNotIsUndone()
	{
		Play(Root.themes[0].levels[0]);
		// A line elsewhere on the board does not keep a swap that makes none of its own.
		foreach (var b in new[] { GM[0, 8], GM[1, 8], GM[2, 8] }) b.Piece.ColorIndex = GM[3, 8].Piece.ColorIndex == 0 ? 1 : 0;
		var before = Enumerable.Range(0, 81).Select(i => GM[i % 9, i / 9].Piece.ColorIndex).ToArray();
		Assert.Equal("no swap", Player.Command(FindSwipe(false)));
		Assert.Equal(before, Enumerable.Range(0, 81).Select(i => GM[i % 9, i / 9].Piece.ColorIndex));
		Assert.Equal(25, GM.RemainingMoves);

		Assert.Equal("", Player.Command(FindSwipe(true)));
		Assert.Equal(24, GM.RemainingMoves);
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
		level.allowedMoves = 2;
		level.numToGet = new[] { 500, 0, 0, 0, 0, 0 };
		Wallet.Gain("coin", 40, "test");
		Play(level);
		Player.Command(FindSwipe(true));
		Player.Command(FindSwipe(true));
		Engine.Run(1f);
		Assert.Equal(GAMEOVER_REASON.MOVE, GM.GameoverReason);
		Assert.Equal("ContinuePopup", Scene.CurrentPopup().name);

		Player.Command("tap ContinuePopupHandler.OnClickContinue");
		Engine.Run(2f);
		Assert.False(Scene.IsPopupOpen());
		Assert.Equal(10, Wallet.GetItemCount("coin"));
		Assert.Equal(JMF_GAMESTATE.PLAY, GM.State);
		Assert.Equal(GameManager.ExtraMoves, GM.RemainingMoves);
		Assert.Equal(1, GM.CountinueCount);
	}

	[Fact]
	public void MeetingTheGoalsWinsAndWritesTheRecord()
	{
		var level = Level1();
		level.numToGet = new[] { 1, 1, 1, 0, 0, 0 };
		Play(level);
		for (int i = 0; i < 20 && GM.State == JMF_GAMESTATE.PLAY; i++) Player.Command(FindSwipe(true));
		Engine.Run(2f);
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
		Root.themes[0].levels[10].record.StraightFailCount = 1;
		Root.themes[0].levels[10].SaveContext();
		Root.gameData.record.RecentPlayedLevel = 11;
		Root.gameData.SaveContext();
		EnterWorld();
		CloseUntil("none");
		Player.Command("tap LevelItem@11.OnClick");
		Player.Command("tap PlayReadyPopupHandler.OnClickRewardVideoButton");
		Assert.Equal(1, Wallet.GetItemCount("extra_move"));
		Assert.Equal(0, Wallet.GetItemCount("bomb_lollipop"));
	}
}
