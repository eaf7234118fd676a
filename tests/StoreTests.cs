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
		PriveLio.Store.UncleBill.AnswerPaidForTests = false;
		BannerAnchor.BannerActive = true;
		base.Dispose();
	}

	static StoreItem Item(STOREITEM kind) { return Live<StorePopupHandler>().storeItems.Single(i => i.storeItem == kind); }

	static void Buy(STOREITEM kind)
	{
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
		Assert.Equal(650, Wallet.GetItemCount("coin"));
		Assert.Equal(0, Wallet.GetItemCount("hammer"));
		Assert.False(BannerAnchor.BannerActive);

		Assert.True(Item(STOREITEM.ADS_FREE).gameObject.activeSelf);
		Buy(STOREITEM.ADS_FREE);
		Assert.Equal(1, Wallet.GetItemCount("adsfree"));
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
		PlayerPrefs.SetString("60PerOffCoinsSale1EndTime", DateTime.Now.AddHours(1).ToString("yyyyMMddHHmmss"));
		EnterWorld();
		Assert.True(Live<WorldOverlayHandler>().sixtyPercentOffCoinsSale1Button.activeSelf);

		PlayerPrefs.SetString("60PerOffCoinsSale1EndTime", DateTime.Now.AddHours(-1).ToString("yyyyMMddHHmmss"));
		EnterWorld();
		Assert.False(Live<WorldOverlayHandler>().sixtyPercentOffCoinsSale1Button.activeSelf);

		PlayerPrefs.SetString("60PerOffCoinsSale1EndTime", DateTime.Now.AddDays(-15).ToString("yyyyMMddHHmmss"));
		EnterWorld();
		Assert.True(Live<WorldOverlayHandler>().sixtyPercentOffCoinsSale1Button.activeSelf);
	}
}
