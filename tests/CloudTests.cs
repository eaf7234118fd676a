/*
 * Drives the cloud save flow from the map's data-sync button and checks what a save and a later
 * load leave in the wallet, the level tree and the open screen. Each test reaches the save/load
 * popup through Connect, which first stores two cleared levels at grade 3. The round-trip test
 * restarts the engine between saving and loading, so the load reads a save that was written in an
 * earlier run. Dispose removes the sign-in variable before the base cleanup runs.
 */
using System;
using PriveLio;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class CloudTests : WorldTest
{
	public override void Dispose()
	{
		// The failing sign-in test sets this to an empty string; setting it to null removes it so
		// the next test is not affected.
		Environment.SetEnvironmentVariable("FACEBOOK_USER_ID", null);
		base.Dispose();
	}

	void Connect()
	{
		// Two levels at grade 3 give six stars, the total that the round-trip test expects once
		// the save is loaded back.
		Cleared(2, 3);
		EnterWorld();
		CloseUntil("none");
		Tap("WorldOverlayHandler.OnClickDataSync");
		Tap("DataSyncConnectPopupHandler.OnClickConncet");
	}

	[Fact]
	public void SaveThenLoadInTheNextStartBringsTheSavedProgressBack()
	{
		Connect();
		Assert.Equal("DataSyncSaveLoadPopup", Scene.CurrentPopup().name);
		Wallet.Gain("coin", 70, "test");
		Tap("DataSyncSaveLoadPopupHandler.OnClickSave");
		Tap("DataSyncPopupHandler.OnClickSave");
		Assert.Equal("DataSyncSuccessPopup", Scene.CurrentPopup().name);
		Tap("DataSyncSuccessPopupHandler.OnClickOK");

		// The game is started again, with other progress: the device keeps the sign-in.
		Player.Quit();
		Engine.Reset();
		Wallet.Load();
		// Five cleared levels at grade 1 give five stars, so the six stars checked below can only
		// come from the loaded save.
		Cleared(5, 1);
		// Spends the 70 coins, so the coin count after loading shows that the saved amount was
		// restored.
		Wallet.Use("coin", 70);
		// An item that the save does not hold, as after an update.
		Wallet.Gain("new_booster", 2, "test");
		EnterWorld();
		CloseUntil("none");
		Tap("WorldOverlayHandler.OnClickDataSync");
		Tap("DataSyncSaveLoadPopupHandler.OnClickLoad");
		Assert.Equal("Stage_3", Find<DataSyncPopupHandler>().loadTexts[3].text);
		Tap("DataSyncPopupHandler.OnClickLoad");
		Tap("DataSyncConfirmPopupHandler.OnClickLoad");
		Tap("DataSyncSuccessPopupHandler.OnClickOK");

		Assert.Equal(70, Wallet.GetItemCount("coin"));
		Assert.Equal(2, Wallet.GetItemCount("new_booster"));
		// Six stars and an uncleared third level match the two grade-3 clears that were saved, not
		// the five grade-1 clears made afterwards.
		Assert.Equal(6, Root.TotalStarCount);
		Assert.False(Root.themes[0].levels[2].record.Cleared);
		Assert.Equal("WorldScene", Scene.CurrentScene());
		Assert.Equal("6", Find<WorldOverlayHandler>().totalStarCount.text);
		Assert.Equal("", string.Join("\n", Engine.Errors));
	}

	[Fact]
	public void LoadWithoutASaveSaysThereIsNoData()
	{
		Connect();
		Tap("DataSyncSaveLoadPopupHandler.OnClickLoad");
		var popup = Find<DataSyncPopupHandler>();
		Assert.Equal("No data", popup.loadTexts[2].text);
		Assert.False(popup.loadBtn.activeSelf);
		Assert.False(Scene.IsLocked);
	}

	[Fact]
	public void FailedSignInShowsTheConnectionFailure()
	{
		// An empty user id makes the sign-in fail at the connect step.
		Environment.SetEnvironmentVariable("FACEBOOK_USER_ID", "");
		Connect();
		Assert.Equal("DataSyncConfirmPopup", Scene.CurrentPopup().name);
		Assert.True(Find<DataSyncConfirmPopupHandler>().connection.activeSelf);
		// After a failed sign-in, no user id is stored.
		Assert.False(PlayerPrefs.HasKey("DATASYNC_FB_USERID"));
	}
}
