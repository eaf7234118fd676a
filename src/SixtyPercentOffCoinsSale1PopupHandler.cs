/*
 * Time-limited coin offer popup that shows a countdown and sells one shop item. The sale end is
 * created lazily: the first read of SaleEndTime stores now plus two days in PlayerPrefs. Every
 * later read, including the one Update makes each frame, parses that stored value. A successful
 * purchase grants every reward, records the buy time and hides the offer's world button. The popup
 * closes whether or not the purchase succeeded.
 */
using UnityEngine;
using System;

public class SixtyPercentOffCoinsSale1PopupHandler : MonoBehaviour, IPopupWnd
{
	// Data Exchange
	public tk2dTextMesh timerText;
	
	private DateTime SaleEndTime
	{
		get {
			string format = "yyyyMMddHHmmss";
			
			string saleEndTimeString = PlayerPrefs.GetString ("60PerOffCoinsSale1EndTime", "NONE");
			if (saleEndTimeString == "NONE") {
				saleEndTimeString = DateTime.Now.AddDays (2).ToString (format);
				PlayerPrefs.SetString ("60PerOffCoinsSale1EndTime", saleEndTimeString);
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
		
		// Days are folded into hours, so 1 day 5 h 3 min 9 s shows 29:05:09. After the end time
		// the parts turn negative.
		timerText.text = string.Format ("{0:D2}:{1:D2}:{2:D2}", timeSpan.Hours + (timeSpan.Days * 24), timeSpan.Minutes, timeSpan.Seconds);
	}
	
	public void DoDataExchange ()
	{

	}
	
	public void OnEnterPopup (object param)
	{
		BMSoundHelper.Play ("popup");

		PlayerPrefs.SetString ("60PerOffCoinsSale1PopupSawTime", DateTime.Now.ToString ("yyyyMMddHHmmss"));
		PlayerPrefs.Save ();
	}
	
	public void OnLeavePopup ()
	{
	}
	
	void OnClickBuy ()
	{
		BMSoundHelper.Play ("button_click");
		
		PriveLio.ShopItem shopItem = PriveLio.Context.UncleBill.GetShopItemByID ("60offcoinssale1");
		
		// The scene stays locked until the store callback runs Unlock.
		Scene.Lock ("Loading...");
		PriveLio.Store.UncleBill.AskForBuy (shopItem.GetPriceID (), shopItem.consumable, delegate(bool success) {
			
			Scene.Unlock ();
			
			if (success) {
				for (int i = 0; i < shopItem.rewards.Length; i++) {
					PriveLio.Wallet.Gain (shopItem.rewards [i].itemId, shopItem.rewards [i].count, "iap");
				}
				PriveLio.Wallet.Save ();
				
				PlayerPrefs.SetString ("60PerOffCoinsSale1BuyTime", DateTime.Now.ToString ("yyyyMMddHHmmss"));
				PlayerPrefs.Save ();
				
				Scene.SendMessage<WorldOverlayHandler> ("HideSixtyPercentOffSale1Button");

				// banner
				if( BannerAnchor.BannerActive ) {
					BannerAnchor.BannerActive = false;
					PriveLio.Context.AdManager.Stop();
				}
			}
			
			Scene.ClosePopup("SixtyPercentOffCoinsSale1Popup");
		});
	}
	
	void OnEscape ()
	{
		Scene.ClosePopup("SixtyPercentOffCoinsSale1Popup");
	}
	
	void OnClickClose ()
	{
		BMSoundHelper.Play("button_click");
		
		Scene.ClosePopup("SixtyPercentOffCoinsSale1Popup");
	}
}
