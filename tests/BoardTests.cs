using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class BoardTests : WorldTest
{
	static void Play(int globalIndex) { Play(Root.themes[0].levels[globalIndex - 1]); }

	[Fact]
	public void TreasureStopsSpawningOnceCollectedAndOnBoardReachTheGoalAndCountsAtTheBottom()
	{
		Play(2);
		var piece = (Collect04Piece)GM.PieceTypes[5];
		Assert.Equal(1, Collect04.TotalCount);
		GM.TreasureCounts[3] = 2;
		Assert.False(piece.CanSpawn());
		GM.TreasureCounts[3] = 0;
		Assert.True(piece.CanSpawn());

		// The treasure falls to the bottom row as the cells under it clear, and is counted.
		var column = Enumerable.Range(1, 8).Select(y => GM[4, y]).ToList();
		foreach (var b in column) GM.RemovePiece(b);
		GM.SendMessage("Settle", 1);
		Assert.Equal(1, GM.TreasureCounts[3]);
		// The goal is still open, so the next one has come in from the top.
		Assert.Equal(1, Collect04.TotalCount);
		Assert.Single(GM.Boards, b => b.PD is TreasurePiece);
	}

	[Fact]
	public void JamJarBreaksOnceItsDurabilityIsSpent()
	{
		Play(3);
		var cell = GM[1, 4];
		var jar = (JamJar)cell.Panel.Visual;
		Assert.Equal(3, jar.Durability);
		Assert.False(cell.Panel.IsFillable());
		cell.PND.Hit(cell.Panel);
		cell.PND.Hit(cell.Panel);
		Assert.Equal(1, jar.Durability);
		Assert.Equal(0, GM.BlockerCounts[(int)BLOCKER_TYPE.JAM_JAR]);
		cell.PND.Hit(cell.Panel);
		Assert.Equal(1, GM.BlockerCounts[(int)BLOCKER_TYPE.JAM_JAR]);
		Assert.True(cell.Panel.IsFillable());
	}

	[Fact]
	public void LavaCakeCountsOnceBakedEvenWhenTheNextMoveHitsItAtOnce()
	{
		Play(4);
		var cell = GM[4, 4];
		var plate = (LavaCakePlate)cell.Panel.Visual;
		Assert.Equal(1, GM.CakeCount);
		for (int i = 0; i < 4; i++)
		{
			JMFRelay.OnPlayerMove();
			cell.PND.Hit(cell.Panel);
		}
		Assert.Equal(0, plate.lavaCake.Durability);
		var before = GM.Boards.Where(b => b.IsFilled).Select(b => b.Piece).ToList();
		// The next swap, half a second later, hits the cake again while it bakes.
		Engine.Run(0.6f);
		JMFRelay.OnPlayerMove();
		cell.PND.Hit(cell.Panel);
		Engine.Run(2f);
		Assert.Equal(3, plate.lavaCake.Durability);
		Assert.True(GM.Boards.Count(b => b.IsFilled && !before.Contains(b.Piece)) >= 4);
		Assert.Equal(0, GM.CakeCount);
	}

	[Fact]
	public void DealsHoldNoLine()
	{
		Play(5);
		for (int i = 0; i < 20; i++)
		{
			Assert.Empty(GM.FindMatches());
			Player.Command("back");
			Player.Command("tap PausePopupHandler.OnClickRestart");
			Engine.Run(3f);
		}
	}

	/// <summary>Chameleons take a new colour after each move, one that makes no line, and one in a
	/// line of its colour is collected.</summary>
	[Fact]
	public void ChameleonsChangeColourAfterEachMoveAndCountWhenMatched()
	{
		Play(5);
		var chameleons = GM.Boards.Where(b => b.PD is ChameleonPiece).ToList();
		var cell = chameleons.First(b => b.X < 7 && GM[b.X + 1, b.Y].PD is NormalPiece && GM[b.X + 2, b.Y].PD is NormalPiece);
		GM[cell.X + 1, cell.Y].Piece.ColorIndex = GM[cell.X + 2, cell.Y].Piece.ColorIndex = cell.Piece.ColorIndex;
		var before = GM.Boards.Where(b => b.PD is ChameleonPiece).Select(b => b.Piece).ToDictionary(p => p, p => p.ColorIndex);
		Assert.Equal("", Player.Command(FindSwipe(true)));
		Assert.True(GM.ChameleonCount >= 1);
		foreach (var b in GM.Boards.Where(b => b.PD is ChameleonPiece && before.ContainsKey(b.Piece)))
		{
			Assert.NotEqual(before[b.Piece], b.Piece.ColorIndex);
			Assert.Equal(b.Piece.GO.GetComponent<Chameleon>().NextIndex, b.Piece.ColorIndex);
		}
		Assert.Empty(GM.FindMatches());
	}
}
