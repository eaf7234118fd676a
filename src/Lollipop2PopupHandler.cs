/*
 * A promotion popup that stores the route string passed in when it opens. When the user accepts,
 * it opens an external link chosen by that route, logs a "CpDownloadClicked" event carrying the
 * route, and closes.
 */
using UnityEngine;

public class Lollipop2PopupHandler : MonoBehaviour, IPopupWnd, IHandlerBase
{
	#region Inspector Fields
	[SerializeField]
	private Camera cam;

	[SerializeField]
	private	GameObject curtain;
	#endregion

	#region IHandlerBase
	private string fromRoute = string.Empty;
	public void DoDataExchange()
	{
	}
	#endregion
	
	#region IPopupWnd
	public void OnEnterPopup(object param)
	{
		// The cast needs param to be a string or null; the stored value is read only by
		// OnClickSure.
		fromRoute = (string)param;
	}
	
	public void OnLeavePopup()
	{
		// nothing to do
	}

	#endregion

	#region Game Event Handling Methods
	void OnClickClose()
	{
		BMSoundHelper.Play("button_click");
		Scene.ClosePopup("Lollipop2Popup");
	}

	void OnClickNoThanks()
	{
		BMSoundHelper.Play("button_click");
		Scene.ClosePopup ("Lollipop2Popup");
	}

	void OnClickSure()
	{
		BMSoundHelper.Play("button_click");
		// Only the exact route "AUTO_POPUP" gets the first link. Every other route, including the
		// empty default, gets the second.
		if (fromRoute == "AUTO_POPUP") 
		{
			Application.OpenURL ("https://control.kochava.com/v1/cpi/click?campaign_id=YOUR_CAMPAIGN_ID_AUTO_POPUP&network_id=5976&device_id=device_id&site_id=1&append_app_conv_trk_params=1");
		} 
		else 
		{
			Application.OpenURL ("https://control.kochava.com/v1/cpi/click?campaign_id=YOUR_CAMPAIGN_ID&network_id=5976&device_id=device_id&site_id=1&append_app_conv_trk_params=1");
		}
		DWATTHelper.logEvent ("CpDownloadClicked", fromRoute);
		Scene.ClosePopup ("Lollipop2Popup");
	}
	#endregion
}
