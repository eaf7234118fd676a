/*
 * Opening this popup sets the "lastepisode" flag to 1 and saves PlayerPrefs at once, so the flag
 * persists however the popup is dismissed. Close and OK both play a click and close it.
 */
using UnityEngine;

public class LastEpisodePopupHandler : MonoBehaviour, IPopupWnd, IHandlerBase
{
	#region Inspector Fields
	[SerializeField]
	private Camera cam;

	[SerializeField]
	private	GameObject curtain;
	#endregion

	#region IHandlerBase
	public void DoDataExchange()
	{
	}
	#endregion
	
	#region IPopupWnd
	public void OnEnterPopup(object param)
	{
		PlayerPrefs.SetInt ("lastepisode", 1);
		PlayerPrefs.Save ();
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
		Scene.ClosePopup("LastEpisodePopup");
	}

	void OnClickOK()
	{
		BMSoundHelper.Play("button_click");
		Scene.ClosePopup ("LastEpisodePopup");
	}
	#endregion
}
