/*
 * Runs the sweet taste box sale popup. Opening it plays a sound and stores the time it was seen in
 * PlayerPrefs. Buy asks the store to purchase the "sweettastebox" shop item. On success it credits
 * each reward to the wallet, stores the buy time, hides the world overlay button, raises a
 * purchase counter and stops an active banner ad. SaleEndTime is created on first read at one day
 * ahead and then persisted, so later reads return the same moment.
 */
using UnityEngine;

public class SweetTasteBoxPopupHandler : MonoBehaviour, IPopupWnd, IHandlerBase
{
	#region public field

	public tk2dTextMesh timerText;	

	#endregion

	#region properties

	System.DateTime SaleEndTime
	{
		get
		{
			const string dateFormatString = "yyyyMMddHHmmss";
			string strTime = PlayerPrefs.GetString( "SweetTasteBoxEndTime", "NONE" );
			// With no stored value, the end is fixed at now plus one day and saved at once. A
			// first read at 14:00 therefore yields 14:00 the next day on every later read, across
			// sessions.
			if( strTime == "NONE" )
			{
				System.DateTime timeNow = System.DateTime.Now.AddDays( 1d );
				strTime = timeNow.ToString( dateFormatString );
				PlayerPrefs.SetString( "SweetTasteBoxEndTime", strTime );
				PlayerPrefs.Save();
			}

			return System.DateTime.ParseExact( strTime, dateFormatString, null );
		}
	}
	#endregion

	#region public interface
	private void Awake() 
	{
		Director.InspectPublicField( this );
	}

	void Update () 
	{
	}

	#region IPopupWnd

	public void DoDataExchange() {}

	public void OnEnterPopup( object param ) 
	{
		BMSoundHelper.Play("popup");		
		PlayerPrefs.SetString( "SweetTasteBoxPopupSawTime", System.DateTime.Now.ToString( "yyyyMMddHHmmss" ) );
		PlayerPrefs.Save();
	}

	public void OnLeavePopup() 
	{
	}

	#endregion
	#endregion

	void OnClickBuy()
	{
		BMSoundHelper.Play("button_click");
		PriveLio.ShopItem item = PriveLio.Context.UncleBill.GetShopItemByID("sweettastebox");

		// The scene stays locked while the store request is pending. The callback unlocks it and
		// closes the popup whether or not the purchase succeeded.
		Scene.Lock( "Loading..." );
		PriveLio.Store.UncleBill.AskForBuy( item.GetPriceID(), item.consumable, new System.Action<bool>( ( success ) =>
		{
			Scene.Unlock();
			if(success)
			{
				for(int i = 0;i<item.rewards.Length;i++){
				PriveLio.Wallet.Gain( item.rewards[i].itemId, item.rewards[i].count , "iap" );
				}
				PriveLio.Wallet.Save();

				// 구매 시점을 저장한 후에 돈줍 버튼 가리기
				PlayerPrefs.SetString( "SweetTasteBoxBuyTime", System.DateTime.Now.ToString( "yyyyMMddHHmmss" ) );
				Scene.SendMessage<WorldOverlayHandler>( "HideSweetTasteBoxButton" );

				// The counter defaults to 0 when the key is absent, so the first successful
				// purchase stores 1.
				int iBuyCount = PlayerPrefs.GetInt( "SweetTasteBoxBuyCount", 0 );
				PlayerPrefs.SetInt( "SweetTasteBoxBuyCount", ++iBuyCount );
				PlayerPrefs.Save();

				if( BannerAnchor.BannerActive )
				{
					BannerAnchor.BannerActive = false;
					PriveLio.Context.AdManager.Stop();
				}
			}
					
			Scene.ClosePopup("SweetTasteBoxPopup");
		} ) );
		return;
	}

	void OnEscape()
	{
		Scene.ClosePopup("SweetTasteBoxPopup");
	}

	void OnClickClose()
	{
		BMSoundHelper.Play("button_click");	
		Scene.ClosePopup("SweetTasteBoxPopup");	return;
	}
}
