/*
 * A timed sale popup that counts down to an end time saved in PlayerPrefs and sells the "megasale"
 * shop item. The end time is created the first time it is read, one day ahead, and Update reads it
 * again every frame to refresh the timer. A purchase goes through UncleBill with the scene locked.
 * On success it credits the item's rewards, records the buy time and count, hides the sale button
 * in the world overlay, and stops the banner ad before closing.
 */
using UnityEngine;
using System;
using PriveLio;
using PriveLio.Store;

public class MegaSalePopupHandler : MonoBehaviour, IPopupWnd, IHandlerBase
{
	#region Inspector Fields
	public tk2dTextMesh timerText;
	#endregion

	private DateTime SaleEndTime
	{
		get
		{
			// Writing and parsing share this pattern. The "NONE" default marks that no end time
			// has been saved yet.
			string format = "yyyyMMddHHmmss";
			string savedString = PlayerPrefs.GetString ("MegaSaleEndTime", "NONE");
			if(savedString == "NONE")
			{
				DateTime time = DateTime.Now.AddDays (1);
				savedString = time.ToString(format);
				PlayerPrefs.SetString ("MegaSaleEndTime", savedString);
				PlayerPrefs.Save ();
			}

			return DateTime.ParseExact(savedString, format, null);
		}
	}

	#region Unity Methods
	void Awake()
	{		
		Director.InspectPublicField(this);
	}

	void Update()
	{
		TimeSpan timeout = SaleEndTime - DateTime.Now;

		timerText.text = 
			string.Format("{0:D2}:{1:D2}:{2:D2}", 
				timeout.Hours+(timeout.Days*24), 
				timeout.Minutes,
				timeout.Seconds
			);
	}
	#endregion

	#region IHandlerBase
	public void DoDataExchange()
	{
	}
	#endregion
	
	#region IPopupWnd
	public void OnEnterPopup(object param)
	{
		BMSoundHelper.Play ("popup");

		PlayerPrefs.SetString ("MegaSalePopupSawTime", DateTime.Now.ToString("yyyyMMddHHmmss"));
		PlayerPrefs.Save ();
	}
	
	public void OnLeavePopup()
	{
		// nothing to do
	}
	#endregion

	#region Game Event Handling Methods
	void OnClickBuy()
	{
		BMSoundHelper.Play ("button_click");

		ShopItem item = Context.UncleBill.GetShopItemByID ("megasale");

		Scene.Lock ("Loading...");
		// The scene stays locked until the store reports back, and the popup closes whether or not
		// the purchase succeeded.
		UncleBill.AskForBuy(item.GetPriceID(), item.consumable, new Action<bool>((bool success) =>
			{
				Scene.Unlock();

				if(success)
				{
					// gain reward item
					for(int n=0; n<item.rewards.Length; ++n)
						Wallet.Gain(item.rewards[n].itemId, item.rewards[n].count, "iap");

					Wallet.Save();

					PlayerPrefs.SetString ("MegaSaleBuyTime", DateTime.Now.ToString("yyyyMMddHHmmss"));

					// and hide button
					Scene.SendMessage<WorldOverlayHandler>("HideMegaSaleButton");

					// The count is read, incremented and written back, so the first successful
					// purchase stores 1.
					int buyCount = PlayerPrefs.GetInt ("MegaSaleBuyCount", 0);
					PlayerPrefs.SetInt ("MegaSaleBuyCount", ++buyCount);
					PlayerPrefs.Save ();

					if(BannerAnchor.BannerActive)
					{
						BannerAnchor.BannerActive = false;
						Context.AdManager.Stop ();
					}
				}	
		
				Scene.ClosePopup("MegaSalePopup");
			}
		));
	}

	void OnEscape()
	{
		Scene.ClosePopup("MegaSalePopup");
	}

	void OnClickClose()
	{
		BMSoundHelper.Play ("button_click");
		Scene.ClosePopup("MegaSalePopup");
	}
	#endregion
}
