using System;
using System.Collections;
using System.IO;
using DorvoTec;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A new player for each test, with its saved data in a temporary folder.</summary>
public abstract class PlayerTest : IDisposable
{
	protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "match3-tests-" + Guid.NewGuid().ToString("N"));

	protected PlayerTest()
	{
		System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dataPath);
		Engine.Reset();
		BuildList.Register();
		// The board's events are static: handlers of a player that a test dropped go with it.
		JMFRelay.OnGameReady = JMFRelay.OnGameStart = JMFRelay.OnPlayerMove = JMFRelay.OnStartBonus = null;
		JMFRelay.OnChangeScore = null;
		JMFRelay.OnAchieveStar = null;
		JMFRelay.OnGameOver = null;
	}

	public virtual void Dispose()
	{
		Engine.Reset();
		try { Directory.Delete(dataPath, true); } catch (IOException) { }
	}

	protected static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }
}

public class StartTests : PlayerTest
{
	[Fact]
	public void FirstSceneLeadsThroughEmptySceneToLoading()
	{
		Engine.Start(BuildList.First);
		Assert.Equal("Empty", Application.loadedLevelName);
		Engine.Frame();
		Assert.Equal("Loading", Application.loadedLevelName);
		Assert.Null(GameObject.Find("Empty"));
		Assert.Contains("scene: Loading", Player.Command("screen"));
	}
}

public class DKToolTests
{
	[Fact]
	public void GetNextTimeGivesTodayWhileAheadAndTomorrowOncePassed()
	{
		var today = DateTime.Today;
		if (DateTime.Now.Hour == 23 && DateTime.Now.Minute == 59) return;
		Assert.Equal(today.AddHours(23).AddMinutes(59).AddSeconds(59), DKTool.GetNextTime(23, 59, 59));
		Assert.Equal(today.AddDays(1), DKTool.GetNextTime(0));
	}
}

public class EngineRuleTests : PlayerTest
{
	class BaseWithPrivateAwake : MonoBehaviour
	{
		public int awoken;
		void Awake() { awoken++; }
	}
	class Derived : BaseWithPrivateAwake { }

	class Counter : MonoBehaviour
	{
		public int steps, pinged;
		public IEnumerator Count() { while (true) { steps++; yield return null; } }
		void Ping() { pinged++; }
	}

	[Fact]
	public void PrivateAwakeOfABaseClassRunsForASubclass()
	{
		var d = new GameObject("d").AddComponent<Derived>();
		Assert.Equal(1, d.awoken);
	}

	[Fact]
	public void CoroutineStopsWhenItsObjectIsDeactivated()
	{
		var c = new GameObject("c").AddComponent<Counter>();
		c.StartCoroutine(c.Count());
		Engine.Run(5 * Engine.FrameTime);
		Assert.Equal(6, c.steps);
		c.gameObject.SetActive(false);
		c.gameObject.SetActive(true);
		Engine.Run(5 * Engine.FrameTime);
		Assert.Equal(6, c.steps);
	}

	[Fact]
	public void SendMessageReachesAMethodWithoutParameters()
	{
		var c = new GameObject("c").AddComponent<Counter>();
		c.gameObject.SendMessage("Ping", 5);
		c.gameObject.SendMessage("Ping");
		Assert.Equal(2, c.pinged);
	}
}
