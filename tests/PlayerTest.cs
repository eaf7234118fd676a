/*
 * Base for every test that runs the game. Each instance gets its own temporary save folder, passed
 * in through an environment variable, and the game's console output is captured in log. The
 * constructor resets the engine and clears static state that a run of the game starts without,
 * including every JMFRelay event. Dispose resets the engine, restores the console and deletes the
 * folder. Tests do not run in parallel because this state is static and shared.
 */
using System;
using System.IO;
using DorvoTec;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A new player for each test, with its saved data in a temporary folder; what the game
/// logs is kept in log.</summary>
public abstract class PlayerTest : IDisposable
{
	/// <summary>
	/// The GUID in "N" format makes each test's folder name unique.
	/// </summary>
	protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "match3-tests-" + Guid.NewGuid().ToString("N"));
	protected readonly StringWriter log = new StringWriter();
	readonly TextWriter console = Console.Out;

	protected PlayerTest()
	{
		// The invariant culture makes number and date text the same on every machine.
		System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
		// This is set before the engine is reset, so this test's saved data goes into its own
		// folder.
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dataPath);
		Console.SetOut(log);
		Engine.Reset();
		BuildList.Register();
		// What a run of the game starts without.
		Director.ExposuredRate = Director.IsSawWeekendSalePopup = WorldSceneHandler.isMove = false;
		ItemInventoryPopupHandler.ResetRecentlyGetRewarded();
		// Clears the private static versionChanged field through reflection; the field cannot be
		// reached in any other way.
		typeof(PriveLio.Profile).GetField("versionChanged", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
		// The board's events are static: handlers of a player that a test dropped go with it.
		JMFRelay.OnGameReady = JMFRelay.OnGameStart = JMFRelay.OnPlayerMove = JMFRelay.OnStartBonus = null;
		JMFRelay.OnChangeScore = null;
		JMFRelay.OnAchieveStar = null;
		JMFRelay.OnGameOver = null;
	}

	public virtual void Dispose()
	{
		Engine.Reset();
		Console.SetOut(console);
		// An IOException during the delete is ignored, so a folder that is missing or still in use
		// does not fail the test.
		try { Directory.Delete(dataPath, true); } catch (IOException) { }
	}

	protected static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }
}

public class ColorItemTests : PlayerTest
{
	[Fact]
	public void APressTintsAChildThatHasOnlyAPlainRenderer()
	{
		var button = new GameObject("button");
		button.AddComponent<tk2dUIItem>();
		var glow = new GameObject("glow");
		glow.transform.SetParent(button.transform, false);
		var renderer = glow.AddComponent<MeshRenderer>();
		renderer.sharedMaterial = new Material();
		var tint = button.AddComponent<tk2dUIColorItem>();
		tint.includeChildren = true;
		tint.downColor = new Color(1f, 0f, 0f);
		// Invalidate is called after the child and the colours are in place, so includeChildren
		// has the glow renderer to tint.
		tint.Invalidate();
		button.SendMessage("ButtonDown");
		Engine.Run(1f);
		Assert.Equal(new Color(1f, 0f, 0f), renderer.material.color);
	}
}

public class DKToolTests
{
	[Fact]
	public void GetNextTimeGivesTodayWhileAheadAndTomorrowOncePassed()
	{
		var today = DateTime.Today;
		// Within the last minute before midnight the date could change between reads, so the test
		// returns without checking.
		if (DateTime.Now.Hour == 23 && DateTime.Now.Minute == 59) return;
		// 23:59:59 is still ahead today, so it gives today. Hour 0 has already passed, so it gives
		// the start of tomorrow.
		Assert.Equal(today.AddHours(23).AddMinutes(59).AddSeconds(59), DKTool.GetNextTime(23, 59, 59));
		Assert.Equal(today.AddDays(1), DKTool.GetNextTime(0));
	}
}
