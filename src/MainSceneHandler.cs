/*
 * Handler for the title scene. On Awake it makes sure a "1.Director" object with a Director and an
 * AudioListener exists. For EU users who have not agreed to GDPR, that creation waits until the
 * GDPR dialog's callback fires. Entering the scene shows the terms dialog when needed, reveals the
 * form and starts the intro music. The start button sends players to the world map or straight
 * into the first level.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class MainSceneHandler : MonoBehaviour, IGameScene, IHandlerBase
{
	public GameObject form;

	static Action<bool> gdprCallback;

	void Awake()
	{
		Director.InspectPublicField(this);

		if(BMGDPR.IsEU() && !PriveLio.Platform.IsGDPRAgreed)
		{
			BMGDPR.ShowGDPR(null, (result)=>{
				// Looks up the director by name first, so that returning to this scene does not
				// create a second director.
				var director = GameObject.Find("1.Director");
				if(director == null)
				{
					director = new GameObject("1.Director");
					director.AddComponent<Director>();
					director.AddComponent<AudioListener>();
				}
			});
		}
		else
		{
			var director = GameObject.Find("1.Director");
			if(director == null)
			{
				director = new GameObject("1.Director");
				director.AddComponent<Director>();
				director.AddComponent<AudioListener>();
			}
		}
	}

	void Update()
	{
	}	

	public void DoDataExchange ()
	{
	}

	public void OnEnterScene (object param)
	{
		// The terms dialog is shown only when the device language is Korean and the terms have not
		// yet been accepted.
		if (Application.systemLanguage == SystemLanguage.Korean && !BMTerms.IsTermsAgree ()) {
			BMTerms.ShowTerms ();
		}
		form.SetActive (true);

		// Skips the restart when the intro music is already playing, for example after returning
		// from another scene.
		if (BMSoundHelper.EnableBGM && !BMSoundHelper.IsPlaying ("intro_bgm")) {
			BMSoundHelper.PlayBGM ("intro_bgm", 0, true, true);
		}
		Debug.Log ("Awake Time : " + Time.realtimeSinceStartup);
	}

	public void OnLeaveScene ()
	{
		form.SetActive (false);
	}

	void OnEscape ()
	{		
		BMSoundHelper.Play ("button_click", false, 1f);
		Scene.ShowPopup ("QuitPopup");
	}

	void OnClickStart (tk2dUIItem item)
	{
		// Assumes that theme 0, episode 0 and level 0 exist. Until the first level is cleared,
		// Start skips the world map and opens that level directly.
		if (DataContainer<Data.Root>.Data.themes [0].episodes [0].levels [0].record.Cleared) {
			Dictionary<string, object> param = new Dictionary<string, object> ();
			param.Add ("moveType", "NONE");
			Scene.ChangeUnityScene ("WorldScene", "WorldScene", param, "Loading");
		} else {
			Scene.ChangeUnityScene ("PlayScene", "PlayScene", DataContainer<Data.Root>.Data.themes[0].episodes[0].levels[0], "Loading");
		}
		BMSoundHelper.Play ("ice_crush_click", false, 1f);
	}
}
