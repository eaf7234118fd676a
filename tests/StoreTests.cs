/*
 * Tests store purchases, restore, and the timed sale windows on the map. Purchases are refused
 * unless the static AnswerPaidForTests flag is set, and Dispose sets it back along with the banner
 * flag, which is static too. Buying goes through the store popup's item buttons, whose paths carry
 * the item's enum value. The sale test writes end and buy times into PlayerPrefs and enters the
 * map again after each change to see whether the offer shows.
 */
using System;
using System.Linq;
using PriveLio;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class StoreTests : WorldTest
{
	public override void Dispose()
	{
		// Both flags are static, so they are put back before the next test.
		PriveLio.Store.UncleBill.AnswerPaidForTests = false;
		BannerAnchor.BannerActive = true;
		base.Dispose();
	}

	/// <summary>
	/// Single throws if no store item, or more than one, has the kind.
	/// </summary>
	static StoreItem Item(STOREITEM kind) { return Live<StorePopupHandler>().storeItems.Single(i => i.storeItem == kind); }

	static void Buy(STOREITEM kind)
	{
		// The button path is built from storeItems plus the enum's integer value.
		Player.Command("tap StorePopupHandler.OnClickStoreItem storeItems" + (int)kind + "/buy");
	}

	void OpenStore()
	{
		Player.Start();
		Engine.Run(2f);
		Scene.ShowPopup("StorePopup");
		Engine.Run(1f);
	}

	[Fact]
	public void RefusedPurchaseGrantsNothingAndUnlocksTheScreen()
	{
		OpenStore();
		// A purchase is refused here, so nothing is granted and the screen lock is released.
		Buy(STOREITEM.COINS_3);
		Assert.Equal(0, Wallet.GetItemCount("coin"));
		Assert.False(Scene.IsLocked);
		Assert.True(BannerAnchor.BannerActive);
	}

	[Fact]
	public void PaidPurchaseGrantsExactlyTheItemsRewardsAndSwitchesAdsOff()
	{
		OpenStore();
		PriveLio.Store.UncleBill.AnswerPaidForTests = true;
		Buy(STOREITEM.COINS_3);
		// COINS_3 grants 650 coins and no hammers, and the paid purchase turns the banner off.
		Assert.Equal(650, Wallet.GetItemCount("coin"));
		Assert.Equal(0, Wallet.GetItemCount("hammer"));
		Assert.False(BannerAnchor.BannerActive);

		Assert.True(Item(STOREITEM.ADS_FREE).gameObject.activeSelf);
		Buy(STOREITEM.ADS_FREE);
		Assert.Equal(1, Wallet.GetItemCount("adsfree"));
		// Once bought, ads-free hides its store item.
		Assert.False(Item(STOREITEM.ADS_FREE).gameObject.activeSelf);

		Buy(STOREITEM.SWEET_TASTE_BOX);
		Assert.Equal(3, Wallet.GetItemCount("hammer"));
		Assert.NotEqual("NONE", PlayerPrefs.GetString("SweetTasteBoxBuyTime", "NONE"));
		Assert.False(Item(STOREITEM.SWEET_TASTE_BOX).gameObject.activeSelf);
	}

	[Fact]
	public void SaleWindowOpensAndClosesOnTheStoredTimes()
	{
		Cleared(1, 3);
		// An end time one hour ahead shows the button, one hour past hides it, and fifteen days
		// past shows it again.
		PlayerPrefs.SetString("60PerOffCoinsSale1EndTime", DateTime.Now.AddHours(1).ToString("yyyyMMddHHmmss"));
		EnterWorld();
		Assert.True(Live<WorldOverlayHandler>().sixtyPercentOffCoinsSale1Button.activeSelf);

		PlayerPrefs.SetString("60PerOffCoinsSale1EndTime", DateTime.Now.AddHours(-1).ToString("yyyyMMddHHmmss"));
		EnterWorld();
		Assert.False(Live<WorldOverlayHandler>().sixtyPercentOffCoinsSale1Button.activeSelf);

		PlayerPrefs.SetString("60PerOffCoinsSale1EndTime", DateTime.Now.AddDays(-15).ToString("yyyyMMddHHmmss"));
		EnterWorld();
		Assert.True(Live<WorldOverlayHandler>().sixtyPercentOffCoinsSale1Button.activeSelf);

		// The countdowns go on past the moment when exactly one day is left.
		var end = DateTime.Now.AddDays(1).AddSeconds(3);
		PlayerPrefs.SetString("60PerOffCoinsSale1EndTime", end.ToString("yyyyMMddHHmmss"));
		PlayerPrefs.SetString("SweetTasteBoxEndTime", end.ToString("yyyyMMddHHmmss"));
		EnterWorld();
		while (DateTime.Now < end.AddDays(-1).AddSeconds(1)) Engine.Run(1f);
		Assert.True(Live<WorldOverlayHandler>().sixtyPercentOffCoinsSale1Button.activeSelf);
		Assert.True(Live<WorldOverlayHandler>().sweettasteboxButton.activeSelf);

		// Sixteen days after a purchase, the window that reopened has ended: no offer comes back.
		PlayerPrefs.SetString("60PerOffCoinsSale1BuyTime", DateTime.Now.AddDays(-17).ToString("yyyyMMddHHmmss"));
		PlayerPrefs.DeleteKey("60PerOffCoinsSale1PopupSawTime");
		EnterWorld();
		Assert.DoesNotContain("SixtyPercentOffCoinsSale1Popup", Popups());
	}

	[Fact]
	public void RestoreFindsNothingToRestoreAndUnlocksTheScreen()
	{
		OpenStore();
		Player.Command("tap StorePopupHandler.OnClickRestore");
		Assert.False(Scene.IsLocked);
		Assert.Equal(1, PlayerPrefs.GetInt("PriveLioPlatform.UncleBill.Restored"));
		Assert.Equal(0, Wallet.GetItemCount("adsfree"));
	}

	/// <summary>The sale offered at the map's start is refused by the store: nothing is granted, the
	/// offer stays, and the popup closes.</summary>
	[Fact]
	public void ARefusedSalePurchaseGrantsNothingAndKeepsTheOffer()
	{
		Cleared(1, 3);
		EnterWorld();
		CloseUntil("SixtyPercentOffCoinsSale1Popup");
		// The store refuses the purchase: no coins, no buy time stored, and the map button for the
		// sale still shows.
		Tap("SixtyPercentOffCoinsSale1PopupHandler.OnClickBuy");
		Assert.Equal(0, Wallet.GetItemCount("coin"));
		Assert.False(Scene.IsLocked);
		Assert.NotEqual("SixtyPercentOffCoinsSale1Popup", Scene.CurrentPopup().name);
		Assert.False(PlayerPrefs.HasKey("60PerOffCoinsSale1BuyTime"));
		Assert.True(Live<WorldOverlayHandler>().sixtyPercentOffCoinsSale1Button.activeSelf);
	}
}
