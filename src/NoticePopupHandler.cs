/*
 * A notice popup that shows one of two panels, chosen by the NOTICEPOPUP_TYPE passed when it
 * opens. One is a connection-failure panel; the other is an update panel showing the app's bundle
 * version prefixed with "v". OK, Close and Escape all close it.
 */
using UnityEngine;
using PriveLio;
using PriveLio.Diagnostics;

public class NoticePopupHandler : MonoBehaviour, IPopupWnd, IHandlerBase
{
	#region Inspector Fields
	public GameObject connectionFail;
	public GameObject update;

	public tk2dTextMesh version;
	#endregion

	#region Unity Methods
	void Awake()
	{		
		Director.InspectPublicField(this);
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
		Debugger.Assert (param != null, "NoticePopupHandler.OnEnterPopup : Param is null");
		BMSoundHelper.Play ("popup");

		// Unboxing needs param to be a NOTICEPOPUP_TYPE. Any value other than the two handled
		// leaves both panels as they were.
		NOTICEPOPUP_TYPE type = (NOTICEPOPUP_TYPE)param;
		if(type == NOTICEPOPUP_TYPE.CONNECTION_FAIL) 
		{
			connectionFail.SetActive (true);
			update.SetActive (false);
		}

		else if(type == NOTICEPOPUP_TYPE.UPDATE) 
		{
			connectionFail.SetActive (false);
			update.SetActive (true);
			version.text = string.Format ("v{0}", NativeInterface.GetBundleVersion());
		}
	}
	
	public void OnLeavePopup()
	{
		// nothing to do
	}

	void OnEscape()
	{
		Scene.ClosePopup("NoticePopup");
	}
	#endregion

	#region Game Event Handling Methods
	void OnClickOK(tk2dUIItem item)
	{
		BMSoundHelper.Play("button_click");

		Scene.ClosePopup("NoticePopup");
	}

	void OnClickClose(tk2dUIItem item)
	{
		BMSoundHelper.Play ("button_click");
		Scene.ClosePopup("NoticePopup");
	}
	#endregion
}
