/*
 * An in-game pause menu that returns the player's choice as the close result. Resume and Escape
 * give RESUME, Restart gives RESTART, and Quit gives QUIT. On entry the two toggles are synced to
 * the current sound settings, and toggling them writes the settings straight back. Help opens the
 * how-to-play popup on top without closing this one.
 */
using UnityEngine;

public class PausePopupHandler : MonoBehaviour, IPopupWnd, IHandlerBase
{
	#region Inspector Fields
	public tk2dUIToggleButton	sfx;
	public tk2dUIToggleButton	bgm;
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
		// Syncing on each entry keeps the toggles matching sound settings changed elsewhere since
		// the last opening.
		sfx.IsOn = BMSoundHelper.EnableSFX;
		bgm.IsOn = BMSoundHelper.EnableBGM;

		BMSoundHelper.Play ("popup");
	}
	
	public void OnLeavePopup()
	{
	}

	void OnEscape()
	{	
		Scene.ClosePopup("PausePopup", PAUSE_RESULT.RESUME);
	}

	#endregion

	#region Game Event Handling Methods
	void OnClickResume(tk2dUIItem item)
	{
		BMSoundHelper.Play("button_click");

		Scene.ClosePopup("PausePopup", PAUSE_RESULT.RESUME);
	}

	void OnClickRestart(tk2dUIItem item)
	{
		BMSoundHelper.Play("button_click");

		Scene.ClosePopup("PausePopup", PAUSE_RESULT.RESTART);
	}

	void OnClickHelp(tk2dUIItem item)
	{
		BMSoundHelper.Play("button_click");

		// This popup stays open under the tutorial, so closing the tutorial returns to the pause
		// menu.
		Scene.ShowPopup("HowToPlayPopup", null);
	}

	void OnClickQuit(tk2dUIItem item)
	{
		BMSoundHelper.Play("button_click");

		Scene.ClosePopup("PausePopup", PAUSE_RESULT.QUIT);
	}

	void OnToggleSFX(tk2dUIToggleButton toggleButton)
	{
		BMSoundHelper.EnableSFX = toggleButton.IsOn;
		BMSoundHelper.Play ("button_click");
	}

	void OnToggleBGM(tk2dUIToggleButton toggleButton)
	{
		BMSoundHelper.Play ("button_click");
		BMSoundHelper.EnableBGM = toggleButton.IsOn;

		// Music playback is started again only when the toggle switches it on.
		if (BMSoundHelper.EnableBGM) {
			BMSoundHelper.PlayBGM ("play_bgm", 0, true, true);
		}
	}
	#endregion

}
