/*
 * Coin store. Each StoreItem component maps an enum value to a shop item ID. The popup lays out
 * the visible entries, runs purchases and restores, and counts the coin label toward the wallet
 * balance. Invalidate decides which entries show and sets the scroll length; it runs on open and
 * after each purchase. currentCoin is the target balance and txCurrentCoin the shown value, which
 * Update moves about a tenth of the gap per frame.
 */
using UnityEngine;
using System;

public class StoreItem : MonoBehaviour
{
	public STOREITEM storeItem;

	public string GetStoreName()
	{
		// Drops underscores and lowercases the enum name, so COIN_PACK_1 would give coinpack1.
		return this.storeItem.ToString().Replace("_", string.Empty).ToLower();
	}
}

public class StorePopupHandler : MonoBehaviour, IPopupWnd
{
	// Data Exchange
	public Camera cam;
	public tk2dTextMesh coin;
	public tk2dUIScrollableArea scroll;

	public StoreItem[] storeItems;

	private tk2dTextWrap<int> txCurrentCoin;
	
	private int currentCoin;

	private void Awake()
	{
		Director.InspectPublicField(this);
		// The shown value starts at currentCoin, which is 0 until the popup opens.
		this.txCurrentCoin = new tk2dTextWrap<int>(this.coin, this.currentCoin);
		this.txCurrentCoin.SetCustomConverter(delegate (int val)
		{
			// Formats with thousands separators, so 12345 shows as 12,345.
			return string.Format("{0:#,###0}", val);
		});
	}
	
	private void Update()
	{
		this.UpdateCoin();
	}
	
	public void DoDataExchange()
	{
	}
	
	public void OnEnterPopup(object param)
	{
		this.currentCoin = PriveLio.Wallet.GetItemCount("coin");
		// Both values are set to the balance so the label starts without counting.
		this.txCurrentCoin.Value = PriveLio.Wallet.GetItemCount("coin");

		Invalidate ();

		BMSoundHelper.Play("popup");
	}
	
	public void OnLeavePopup()
	{
	}

	void OnEscape()
	{
		Scene.ClosePopup("StorePopup");
	}

	private void SetCurrentCoin ()
	{
		this.currentCoin = PriveLio.Wallet.GetItemCount ("coin");
	}

	private void OnClickClose(tk2dUIItem item)
	{
		BMSoundHelper.Play("button_click");
		Scene.ClosePopup("StorePopup");
	}
	
	private void OnClickStoreItem(tk2dUIItem item)
	{
		PriveLio.Diagnostics.Debugger.Assert(item != null, "StorePopupHandler.OnClickStoreItem : item is null");
		
		// The clicked button's parent must carry the StoreItem, whose name picks the shop item.
		StoreItem searchedStoreItem = item.transform.parent.GetComponent<StoreItem>();
		string storeName = searchedStoreItem.GetStoreName ();

		// local name
		PriveLio.ShopItem shopItem = PriveLio.Context.UncleBill.GetShopItemByID(storeName);


		PriveLio.Diagnostics.Debugger.Assert(searchedStoreItem != null, "shopitem not found : " + item.transform.parent.name);


		Scene.Lock (true, "Loading...");
		
		PriveLio.Store.UncleBill.AskForBuy(shopItem.GetPriceID(), shopItem.consumable, delegate (bool success)
		                  {
			Scene.Unlock();
			
			if(success)
			{
				// The sweettastebox grants all its rewards, records its buy time and hides its
				// world button. Any other item grants only its first reward.
				if (shopItem.id == "sweettastebox") {

					for ( int i=0; i < shopItem.rewards.Length; ++i )
					{
						PriveLio.Wallet.Gain(shopItem.rewards[i].itemId, shopItem.rewards[i].count, "iap");
					}
					PriveLio.Wallet.Save ();

					PlayerPrefs.SetString ("SweetTasteBoxBuyTime", DateTime.Now.ToString ("yyyyMMddHHmmss"));
					PlayerPrefs.Save();

					Scene.SendMessage<WorldOverlayHandler> ("HideSweetTasteBoxButton");

				} else {
					PriveLio.Wallet.Gain(shopItem.rewards[0].itemId, shopItem.rewards[0].count, "iap");
					PriveLio.Wallet.Save ();
				}
				
				// Re-layout runs first so that a non-consumable just bought disappears. Then the
				// new coin target is set for UpdateCoin to count toward.
				Invalidate();
				SetCurrentCoin ();

				// banner
				if( BannerAnchor.BannerActive ) {
					BannerAnchor.BannerActive = false;
					PriveLio.Context.AdManager.Stop();
				}
			}
		});

		// The click sound plays right after the request is sent, before the store answers.
		BMSoundHelper.Play ("button_click");
	}
	
	private void OnClickRestore(tk2dUIItem item)
	{
		Scene.Lock (true, "Loading...");
		
		PriveLio.Store.UncleBill.RestoreAllPurchases(delegate(string[] items)
		                  {
			Scene.Unlock ();
			
			if(items != null)
			{
				foreach(string priceID in items)
				{
					PriveLio.ShopItem shopItem = PriveLio.Context.UncleBill.GetShopItemByPriceID(priceID);
					
					// Only non-consumables are restored, and only when the wallet holds none of
					// the first reward item, so restoring twice does not grant twice.
					if(shopItem != null && !shopItem.consumable)
					{
						PriveLio.ShopItem.Package rewardItem = shopItem.rewards[0];
						
						PriveLio.InventoryItem h = PriveLio.Wallet.Get(rewardItem.itemId);
						
						if(h == null || h.count == 0)
						{
							PriveLio.Wallet.Gain(shopItem, "restore");
							PriveLio.Wallet.Save();
						}
					}
					else
					{
						Debug.Log("UncleBill.UpdateInventory Skipping Item : " + priceID);
					} 
				}
			}
			
			// The restored flag is written even when the item list is null.
			PlayerPrefs.SetInt("PriveLioPlatform.UncleBill.Restored", 1);
		});
	}

	private void Invalidate()
	{

		int i = 0;
		Vector3 pos = new Vector3 (0.0f, 0.15f, 0.0f);

		for (int j=0; j < storeItems.Length; ++j) {
			
			// local name
			PriveLio.ShopItem shopItem = PriveLio.Context.UncleBill.GetShopItemByID(storeItems[j].GetStoreName());

			if(shopItem.id == "sweettastebox"){

				string time = PlayerPrefs.GetString("SweetTasteBoxBuyTime", "NONE");
				if (time == "NONE"){

					// The sweettastebox entry takes three rows. It is placed 1.7 below the current
					// position, and the next entry starts 5.1 lower.
					storeItems[j].transform.localPosition = new Vector3(0, pos.y-1.7f, 0);
					i += 3;
					pos.y -= 5.1f;

					storeItems[j].gameObject.SetActive(true);
				} else {
					storeItems[j].gameObject.SetActive(false);
				}
			} else {
				// Consumables always show, while a non-consumable shows only while the wallet
				// holds none of its first reward.
				if (shopItem.consumable || (!shopItem.consumable && PriveLio.Wallet.GetItemCount (shopItem.rewards [0].itemId) <= 0)) {

					storeItems[j].transform.localPosition = pos; 
					++i;
					pos.y -= 1.7f;
					
					storeItems[j].gameObject.SetActive(true);
				} else {
					storeItems[j].gameObject.SetActive(false);
				}
			}
		}

		// Each row is 1.7 high plus a 0.2 margin, so four normal rows and the box give
		// (4+3)*1.7+0.2 = 12.1.
		scroll.ContentLength = i * 1.7f + 0.2f;
	}
	
	private void UpdateCoin()
	{
		if(this.txCurrentCoin.Value != this.currentCoin)
		{
			// Steps a tenth of the gap, at least one coin. From 0 toward 1000 the first step is
			// 100, then 90. A gap of 5 gives 0.5, which is raised to 1, and a gap of 15 gives 1.5,
			// which the cast truncates to 1.
			float lastLeftAmount = (this.currentCoin - this.txCurrentCoin.Value) * 0.1f;
			
			if(Mathf.Abs(lastLeftAmount) < 1)
			{
				lastLeftAmount = Mathf.Sign(lastLeftAmount);			
			}
			
			this.txCurrentCoin.Value += (int)lastLeftAmount;
		}
	}
}
