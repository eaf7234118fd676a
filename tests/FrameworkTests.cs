using System.Collections.Generic;
using PriveLio;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class FrameworkTests : PlayerTest
{
	public class Receiver : MonoBehaviour
	{
		public int calls;
		void Ping() { calls++; }
	}

	public class Pooled : BMRecycler
	{
		public int resets, releases;
		public override void Reset() { resets++; }
		public override void Release() { releases++; }
	}

	public FrameworkTests()
	{
		Engine.ScriptAssemblies.Add(typeof(FrameworkTests).Assembly);
		Wallet.Load();
	}

	public override void Dispose()
	{
		Engine.ScriptAssemblies.Remove(typeof(FrameworkTests).Assembly);
		base.Dispose();
	}

	[Fact]
	public void QueuedPopupOpensAfterTheOneOnTopClosesAndCloseCallbackGetsTheResult()
	{
		object result = null;
		Scene.ShowPopup("QuitPopup", null, r => result = r);
		Scene.QueuePopup("FirstQueuedPopup");
		Scene.QueuePopup("SecondQueuedPopup");
		Engine.Run(1f);
		Assert.Equal(new[] { "QuitPopup" }, Scene.OpenPopups());
		Scene.ClosePopup("QuitPopup", 7);
		Engine.Run(1f);
		Assert.Equal(7, result);
		Assert.Equal(new[] { "FirstQueuedPopup" }, Scene.OpenPopups());
		Assert.Equal(new[] { "SecondQueuedPopup" }, Scene.QueuedPopups());
		Scene.ClosePopup("FirstQueuedPopup");
		Engine.Run(1f);
		Assert.True(Scene.CurrentPopup().Equals("SecondQueuedPopup"));
	}

	[Fact]
	public void BackReachesTheTopPopupsOnEscape()
	{
		Scene.EnableAndroidEscapeEvent = true;
		Scene.ShowPopup("QuitPopup");
		Engine.Run(1f);
		Input.Press(KeyCode.Escape);
		Engine.Run(1f);
		Assert.False(Scene.IsPopupOpen());
		Assert.Equal("", Scene.CurrentPopup().name);
	}

	[Fact]
	public void SendMessageReachesAPrivateMethodOfTheLiveHandlerAndNothingWithoutOne()
	{
		Scene.SendMessage<Receiver>("Ping");
		var r = new GameObject("r").AddComponent<Receiver>();
		Scene.SendMessage<Receiver>("Ping", null, SendMessageOptions.RequireReceiver);
		Assert.Equal(1, r.calls);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void WalletGainAndUseFireTheCallbackAndSurviveSaveAndReload()
	{
		var seen = new List<string>();
		System.Action<InventoryItem, int> callback = (item, count) => seen.Add(item.id + count);
		Wallet.itemChangedCallback += callback;
		Wallet.Gain("coin", 50, "test");
		Assert.True(Wallet.Use("coin", 20));
		Assert.False(Wallet.Use("hammer", 1));
		Wallet.itemChangedCallback -= callback;
		Assert.Equal(new[] { "coin50", "coin30" }, seen);
		Wallet.Save();
		PlayerPrefs.Save();
		Engine.Reset();
		Wallet.Load();
		Assert.Equal(30, Wallet.GetItemCount("coin"));
		Assert.Equal(Wallet.ItemIds.Length, Wallet.inventory.Count);
	}

	[Fact]
	public void PooledItemComesBackResetAndAbandonedOnceDeactivated()
	{
		var first = BMPool.GetItem<Pooled>("Pooled");
		Assert.Equal(1, first.resets);
		BMPool.Abandon(first.gameObject);
		BMPool.Abandon(first.gameObject);
		Assert.False(first.gameObject.activeSelf);
		Assert.Equal(1, first.releases);
		var again = BMPool.GetItem<Pooled>("Pooled", new GameObject("parent").transform);
		Assert.Same(first, again);
		Assert.Equal(2, again.resets);
		Assert.True(again.gameObject.activeInHierarchy);
		Assert.NotSame(first, BMPool.GetItem<Pooled>("Pooled"));
	}
}
