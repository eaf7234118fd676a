/*
 * Settings popup whose toggles mirror the daily notification, sound effect and music settings and
 * write changes straight back to them. On each open it shows either the EU or the non-EU form and
 * looks up every control under the visible one. The cached toggle and Connect/Disconnect
 * references are therefore valid only after OnEnterPopup. The Facebook button logs in or out
 * depending on whether a stored user ID key exists. SetConnectBtn refreshes the two buttons after
 * every login or logout callback.
 */
using UnityEngine;

public class SettingPopupHandler : MonoBehaviour, IPopupWnd
{
	// Data Exchange
	
	private tk2dUIToggleButton dailyToggle;
	private tk2dUIToggleButton sfx;
	private tk2dUIToggleButton bgm;
	
	private GameObject Connect;
	private GameObject Disconnect;
	
	// eu, non eu
	public GameObject formEu;
	public GameObject formNotEu;
	
	private void Awake() 
	{
		Director.InspectPublicField(this);
	}

	public void DoDataExchange()
	{
	}

	public void OnEnterPopup(object param)
	{

		// for eu
		GameObject targetObject;
		if (BMGDPR.IsEU()) {
			this.formEu.SetActive(true);
			this.formNotEu.SetActive(false);
			targetObject = this.formEu;
		} else {
			this.formEu.SetActive(false);
			this.formNotEu.SetActive(true);
			targetObject = this.formNotEu;
		}



		// Both forms need the same child paths under Items, because the lookups below run against
		// whichever form is visible.
		dailyToggle = targetObject.transform.Find("Items/Notification/Toggle").GetComponent<tk2dUIToggleButton>();
		sfx = targetObject.transform.Find("Items/SFX").GetComponent<tk2dUIToggleButton>();
		bgm = targetObject.transform.Find("Items/BGM").GetComponent<tk2dUIToggleButton>();
		
		Connect = targetObject.transform.Find("Items/Connect").gameObject;
		Disconnect = targetObject.transform.Find("Items/Disconnect").gameObject;
		
		// Toggles are set from the stored values here, and the toggle handlers write back on each
		// change.
		dailyToggle.IsOn = JPMAlarm.HasReceiveDaily;
		sfx.IsOn = BMSoundHelper.EnableSFX;
		bgm.IsOn = BMSoundHelper.EnableBGM;
		
		BMSoundHelper.Play("popup");

		SetConnectBtn();
	}
	
	public void OnLeavePopup()
	{
		BMSoundHelper.Play("popup");
	}

	void OnEscape()
	{
		Scene.ClosePopup("SettingPopup");
	}

	/**
	 * facebook
	 */
	private void SetConnectBtn(){
		
		// The presence of this PlayerPrefs key, not its value, decides whether the player counts
		// as connected.
		if (PlayerPrefs.HasKey("DATASYNC_FB_USERID")){
			this.Connect.SetActive(false);
			this.Disconnect.SetActive(true);
		}
		else{
			this.Connect.SetActive(true);
			this.Disconnect.SetActive(false);
		}
	}

	private void LogInFacebook()
	{
		DataSync.FBLogIn(delegate (bool isSuccess)
        {
            if (isSuccess)
			{
				// Success goes on to the save/load choice, and failure shows the confirm popup of
				// type CONNECTION; the buttons are refreshed in both cases.
				Scene.ShowPopup("DataSyncSaveLoadPopup");
			}
            else
			{
				Scene.ShowPopup("DataSyncConfirmPopup", DataSyncConfirmPopupHandler.TYPE.CONNECTION);
			}
            SetConnectBtn();
        });
	}
	
	private void LogOutFacebook()
	{
		DataSync.FBLogOut(delegate ()
		                  {
			SetConnectBtn();
		});
	}
	
	private void OnClickClose(tk2dUIItem item)
	{
		BMSoundHelper.Play ("button_click");
		Scene.ClosePopup("SettingPopup");
	}

	private void OnToggleDaily(tk2dUIToggleButton toggleButton)
	{
		{
			// Stores the choice, then registers or unregisters the daily alarm. It also sets the
			// analytics user property push_off to 0 when on and 1 when off.
			JPMAlarm.HasReceiveDaily = toggleButton.IsOn;

			if(toggleButton.IsOn == true)
			{
				JPMAlarm.RegisterDaily();

				Firebase.Analytics.FirebaseAnalytics.SetUserProperty("push_off", "0");
			}
			else
			{
				JPMAlarm.UnregisterDaily();
				
				Firebase.Analytics.FirebaseAnalytics.SetUserProperty("push_off", "1");
				
			}
		}

		BMSoundHelper.Play("button_click");
	}

	private void OnClickPrivacyPolicyNotice(tk2dUIItem item){

		BMSoundHelper.Play ("button_click");

		BMCommon.Share.ShowPrivacyPolicyNotice ();

	}
	
	private void OnToggleSFX(tk2dUIToggleButton toggleButton)
	{
		BMSoundHelper.EnableSFX = toggleButton.IsOn;
		BMSoundHelper.Play("button_click");
	}
	
	private void OnToggleBGM(tk2dUIToggleButton toggleButton)
	{
		// The click sound plays before the music setting changes, and turning music on restarts
		// intro_bgm.
		BMSoundHelper.Play("button_click");
		BMSoundHelper.EnableBGM = toggleButton.IsOn;
		
		if(BMSoundHelper.EnableBGM == true)
		{
			BMSoundHelper.PlayBGM("intro_bgm", 0, true, true);
		}

		
	}
	
	private void OnClickHowToPlay(tk2dUIItem item)
	{
		BMSoundHelper.Play("button_click");
		Scene.ShowPopup("HowToPlayPopup");
	}
	
	private void OnClickSuppoert(tk2dUIItem item)
	{
		BMSoundHelper.Play ("button_click");
		BMCommon.Share.SendFeedback();
	}
	
	private void OnClickConnect()
	{
		BMSoundHelper.Play("button_click");
		if (PlayerPrefs.HasKey("DATASYNC_FB_USERID"))
		{
			this.LogOutFacebook();
		}
		else
		{
			this.LogInFacebook();
		}
	}
}
