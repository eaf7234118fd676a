/*
 * Asks whether to send feedback. Yes calls the shared feedback sender and closes, No just closes,
 * and escape closes without a sound. Both flags are reset on each open, so each button acts only
 * once per showing.
 */
using UnityEngine;

public class SendFeedbackPopupHandler : MonoBehaviour, IPopupWnd
{
	// Data Exchange

	private bool isClickClose;
	private bool isClickYes;
			
	private void Awake() 
	{
		Director.InspectPublicField(this);
	}

	public void DoDataExchange()
	{
	}

	public void OnEnterPopup(object param)
	{
		isClickClose = false;
		isClickYes = false;

		BMSoundHelper.Play("popup");
	}
	
	public void OnLeavePopup()
	{
	}

	void OnEscape()
	{
		Scene.ClosePopup("SendFeedbackPopup");
	}

	private void OnClickYes(tk2dUIItem item)
	{
		if(isClickYes == true)
			return;

		isClickYes = true;

		BMCommon.Share.SendFeedback();


		BMSoundHelper.Play("button_click");

		Scene.ClosePopup("SendFeedbackPopup");
	}

	private void OnClickNO(tk2dUIItem item)
	{
		if(isClickClose == true)
			return;
		
		isClickClose = true;

		BMSoundHelper.Play("button_click");

		Scene.ClosePopup("SendFeedbackPopup");
	}
}
