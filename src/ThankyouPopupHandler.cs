/*
 * Shows a thank-you popup that plays a sound on opening and closes itself on OK or escape without
 * passing a result.
 */
using UnityEngine;

public class ThankyouPopupHandler : MonoBehaviour, IPopupWnd, IHandlerBase
{
	void Awake()
	{
		Director.InspectPublicField(this);
	}

	#region IPopupWnd

	public void DoDataExchange() {}

	public void OnEnterPopup( object param )
	{
		BMSoundHelper.Play("popup");
	}

	public void OnLeavePopup() 
	{
	}

	#endregion

	void OnEscape()
	{
		Scene.ClosePopup("ThankyouPopup");
	}

	void OnClickOK(tk2dUIItem item)
	{
		BMSoundHelper.Play("button_click");
		Scene.ClosePopup("ThankyouPopup");
	}
}
