/*
 * Starter pack offer popup with a countdown to an end time fixed two days after its first read and
 * stored under its own key. Each opening records when the popup was seen. Buying grants every
 * reward of the starterpack shop item and saves the wallet. It also records the buy time, bumps a
 * purchase counter and hides the world overlay button. The popup closes after the store answers,
 * whatever the result.
 */
using UnityEngine;
using System;

public class StarterPackPopupHandler : MonoBehaviour, IPopupWnd
{
	// Data Exchange
	public tk2dTextMesh timerText;
	
	private DateTime SaleEndTime
	{
		get {
			string format = "yyyyMMddHHmmss";

			string saleEndTimeString = PlayerPrefs.GetString ("StarterPackEndTime", "NONE");
			if (saleEndTimeString == "NONE") {
				saleEndTimeString = DateTime.Now.AddDays (2).ToString (format);
				PlayerPrefs.SetString ("StarterPackEndTime", saleEndTimeString);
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
		// Update re-reads and parses the stored end time every frame to refresh the text.
		TimeSpan timeSpan = SaleEndTime - DateTime.Now;
		
		timerText.text = string.Format ("{0:D2}:{1:D2}:{2:D2}", timeSpan.Hours + (timeSpan.Days * 24), timeSpan.Minutes, timeSpan.Seconds);
	}

	public void DoDataExchange ()
	{

	}

	public void OnEnterPopup (object param)
	{
		BMSoundHelper.Play ("popup");

		PlayerPrefs.SetString ("StarterPackPopupSawTime", DateTime.Now.ToString ("yyyyMMddHHmmss"));
		PlayerPrefs.Save ();
	}

	public void OnLeavePopup ()
	{
	}

	void OnClickBuy ()
	{
		BMSoundHelper.Play ("button_click");

		PriveLio.ShopItem shopItem = PriveLio.Context.UncleBill.GetShopItemByID ("starterpack");

		Scene.Lock ("Loading...");
		PriveLio.Store.UncleBill.AskForBuy (shopItem.GetPriceID (), shopItem.consumable, delegate(bool success) {

			Scene.Unlock ();
	
			if (success) {
				for (int i = 0; i < shopItem.rewards.Length; i++) {
					// Every reward package of the item is granted with the source tag iap,
					// followed by one wallet save.
					PriveLio.Wallet.Gain (shopItem.rewards [i].itemId, shopItem.rewards [i].count, "iap");
				}
				PriveLio.Wallet.Save ();

				PlayerPrefs.SetString ("StarterPackBuyTime", DateTime.Now.ToString ("yyyyMMddHHmmss"));
				
				Scene.SendMessage<WorldOverlayHandler> ("HideStarterPackButton");


				int purchasesCount = PlayerPrefs.GetInt ("StarterPackBuyCount", 0);

				PlayerPrefs.SetInt( "StarterPackBuyCount" , ++purchasesCount );
				PlayerPrefs.Save ();

				// banner
				if( BannerAnchor.BannerActive ) {
					BannerAnchor.BannerActive = false;
					PriveLio.Context.AdManager.Stop();
				}
			}
			
			Scene.ClosePopup("StarterPackPopup");
		});
	}
	
	void OnEscape ()
	{
		Scene.ClosePopup("StarterPackPopup");
	}
	
	void OnClickClose ()
	{
		BMSoundHelper.Play("button_click");

		Scene.ClosePopup("StarterPackPopup");
	}
}
