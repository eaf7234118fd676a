/*
 * Runs the level conversion tool on JSON level files and checks what it writes. Write builds a 9x9
 * level with one cell set and saves it as n.txt in the input folder. Convert starts the tool's
 * scene, sets its file count and folders with commands, and presses its button. Both folders sit
 * inside the per-test folder, so the base class deletes them.
 */
using System.IO;
using System.Linq;
using JsonFx.Json;
using UnityEngine.StandIn;
using Xunit;

public class ToolTests : PlayerTest
{
	readonly string from, to;

	public ToolTests()
	{
		from = Path.Combine(dataPath, "old");
		to = Path.Combine(dataPath, "new");
		Directory.CreateDirectory(from);
		Directory.CreateDirectory(to);
	}

	/// <summary>A level file whose fifth cell holds the piece and the panel.</summary>
	void Write(int n, int[] specific, int spreader, int piece = 0, int panel = 0)
	{
		// 81 entries cover the 9x9 board, and index 4 is the fifth cell of the top row.
		var level = new Data.Level { pieces = new int[81], panels = new int[81], panelInfos = Enumerable.Repeat("", 81).ToArray(), specificBlockGenerate = specific, blockSpreaderGeneratePiece = spreader };
		level.pieces[4] = piece;
		level.panels[4] = panel;
		File.WriteAllText(Path.Combine(from, n + ".txt"), JsonWriter.Serialize(level));
	}

	void Convert(int count)
	{
		Player.Start("LevelTools");
		// Each command must return an empty result; a non-empty one fails the test at that step.
		foreach (var line in new[] { "set CustomJsonLoader.FileCnt " + count, "set CustomJsonLoader.fromTextPath " + from, "set CustomJsonLoader.toTextPath " + to, "press Chg Integration_Level Data " })
			Assert.Equal("", Player.Command(line));
	}

	[Fact]
	public void ConverterRemapsPiecesPanelsSpecificPiecesAndTheSpreaderPieceAndWritesTheFile()
	{
		// Among the specific pieces, 15 becomes 5 and 29 becomes 6, and the other values stay. The
		// spreader's 28 becomes 7, the piece 5 becomes 8 and the panel 23 becomes 2.
		Write(1, new[] { 15, 4, 29, 2, 0, 9, 99, 1 }, 28, 5, 23);
		Convert(1);
		var level = JsonReader.Deserialize<Data.Level>(File.ReadAllText(Path.Combine(to, "1.txt")));
		Assert.Equal(new[] { 5, 4, 6, 2, 0, 9, 99, 1 }, level.specificBlockGenerate);
		Assert.Equal(7, level.blockSpreaderGeneratePiece);
		Assert.Equal(8, level.pieces[4]);
		Assert.Equal(2, level.panels[4]);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AMissingInputFileStopsTheRunWithAnError()
	{
		// Only files 1 and 3 exist. With a count of 3, file 1 is written, the missing 2.txt stops
		// the run with an error, and file 3 is never written.
		Write(1, new int[0], 0);
		Write(3, new int[0], 0);
		Convert(3);
		Assert.True(File.Exists(Path.Combine(to, "1.txt")));
		Assert.False(File.Exists(Path.Combine(to, "3.txt")));
		Assert.Contains(Engine.Errors, e => e.Contains("FileNotFoundException") && e.Contains("2.txt"));
	}
}
