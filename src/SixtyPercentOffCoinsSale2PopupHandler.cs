/*
 * Runs the same countdown and purchase flow as the first coin sale, with its own PlayerPrefs keys
 * and shop item ID. Besides the buy time it also counts purchases. The stored count is read,
 * incremented and written back, and then one Save flushes both the buy time and the count.
 */
using UnityEngine;
using System;

public class SixtyPercentOffCoinsSale2PopupHandler : MonoBehaviour, IPopupWnd
{
	// Data Exchange
	public tk2dTextMesh timerText;

	private DateTime SaleEndTime
	{
		get {
			string format = "yyyyMMddHHmmss";
			
			string saleEndTimeString = PlayerPrefs.GetString ("60PerOffCoinsSale2EndTime", "NONE");
			// The first read fixes the end at two days from now. Nothing here resets it, so later
			// openings count down to the same moment.
			if (saleEndTimeString == "NONE") {
				saleEndTimeString = DateTime.Now.AddDays (2).ToString (format);
				PlayerPrefs.SetString ("60PerOffCoinsSale2EndTime", saleEndTimeString);
				PlayerPrefs.Save ();
			}
			
			return DateTime.ParseExact (saleEndTimeString, format, null);
		}
	}
	
	void Awake ()
	{
		Director.InspectPublicField (this);
	}
	
	void Update ()
	{
		TimeSpan timeSpan = SaleEndTime - DateTime.Now;
		
		// Total hours include whole days, so 2 days 0 h 10 min shows 48:10:00.
		timerText.text = string.Format ("{0:D2}:{1:D2}:{2:D2}", timeSpan.Hours + (timeSpan.Days * 24), timeSpan.Minutes, timeSpan.Seconds);
	}

	public void DoDataExchange ()
	{

	}

	public void OnEnterPopup (object param)
	{
		BMSoundHelper.Play ("popup");

		PlayerPrefs.SetString ("60PerOffCoinsSale2PopupSawTime", DateTime.Now.ToString ("yyyyMMddHHmmss"));
		PlayerPrefs.Save ();
	}

	public void OnLeavePopup ()
	{
	}

	void OnClickBuy ()
	{
		BMSoundHelper.Play ("button_click");

		PriveLio.ShopItem shopItem = PriveLio.Context.UncleBill.GetShopItemByID ("60offcoinssale2");

		Scene.Lock ("Loading...");
		PriveLio.Store.UncleBill.AskForBuy (shopItem.GetPriceID (), shopItem.consumable, delegate(bool success) {

			Scene.Unlock ();
	
			if (success) {
				for (int i = 0; i < shopItem.rewards.Length; i++) {
					PriveLio.Wallet.Gain (shopItem.rewards [i].itemId, shopItem.rewards [i].count, "iap");
				}
				PriveLio.Wallet.Save ();

				PlayerPrefs.SetString ("60PerOffCoinsSale2BuyTime", DateTime.Now.ToString ("yyyyMMddHHmmss"));
				
				Scene.SendMessage<WorldOverlayHandler> ("HideSixtyPercentOffSale2Button");


				int purchasesCount = PlayerPrefs.GetInt ("60PerOffCoinsSale2BuyCount", 0);

				// Pre-increment stores the new value, so a stored 2 becomes 3.
				PlayerPrefs.SetInt( "60PerOffCoinsSale2BuyCount" , ++purchasesCount );
				PlayerPrefs.Save ();

				// banner
				if( BannerAnchor.BannerActive ) {
					BannerAnchor.BannerActive = false;
					PriveLio.Context.AdManager.Stop();
				}
			}
			
			Scene.ClosePopup("SixtyPercentOffCoinsSale2Popup");
		});
	}

	void OnEscape ()
	{
		Scene.ClosePopup("SixtyPercentOffCoinsSale2Popup");
	}

	void OnClickClose ()
	{
		BMSoundHelper.Play("button_click");

		Scene.ClosePopup("SixtyPercentOffCoinsSale2Popup");
	}
}
