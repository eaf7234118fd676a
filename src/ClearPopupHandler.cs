/*
 * Shows the level-clear result popup. On entry it sends a one-time level-3 clear event, pays coins
 * for newly earned stars when arriving from PlayScene, resets the stars, reward markers, particles
 * and buttons, then starts a star animation sequence. The HOTween sequence locks the scene and
 * animates each earned star; when it completes, OnCompleteStarEffect starts a coroutine that fades
 * the buttons in one by one, then enables their colliders and unlocks the scene. The button
 * handlers close the popup with a CLEAR_RESULT telling the caller to go to the next level, replay
 * or close. OnLeavePopup kills the sequence and stops that coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using PriveLio;
using PriveLio.Diagnostics;
using PriveLio.Store;
using Holoville.HOTween;
using Data;

public class ClearPopupHandler : MonoBehaviour, IPopupWnd {

    /// <summary>
    /// Coins per star, where entry n pays for star n+1. A grade of g stars is worth the sum of the
    /// first g entries, e.g. 3 stars = 2+3+5 = 10.
    /// </summary>
    static readonly int[] REWARD_COIN = { 2, 3, 5 };

    public Camera cam;

    public Transform form;

	public tk2dTextMesh title;

	public tk2dTextMesh coinText;
	public tk2dTextMesh scoreText;

	public Transform bottomPanel;

	public tk2dSprite character;
	public tk2dSprite[] stars;

	public GameObject coin;
	public GameObject[] rewards;
	public GameObject[] particles;

	public GameObject[] messageList;

	public Transform nextButton;

	public ClearPopupButton[] buttons;

    public RenderTextureCamera renderTextureCamera;

    /// <summary>
    /// Built in ShowStarEffect and kept here so OnLeavePopup can kill it if the popup closes
    /// mid-animation.
    /// </summary>
    Sequence            seq;
	ClearInfo			info;
	Tweener				panelTweener;
	/// <summary>
	/// Gates OnClickRateOrShare and the bottom-panel slide in OnCompleteStarEffect; OnEnterPopup
	/// resets it to NONE.
	/// </summary>
	PANEL_TYPE			panelType;
    bool isRateExposured = false;

    Level currentLevel;

    void Awake() {
        Director.InspectPublicField(this);
    }

    public void DoDataExchange() {

    }

    public void OnEnterPopup(object param) {
		Debugger.Assert(param is ClearInfo, "ClearPopupHandler.OnEnterPopup : Param is wrong.");

        if (BannerAnchor.BannerActive) {
            form.localPosition = new Vector3(0, 2, -1);
        } else {
            form.localPosition = Vector3.back;
        }

		info = (ClearInfo)param;
        currentLevel = info.level;

        if (info.levelNumber == 3)
        {
            // The PlayerPrefs flag makes af_level3_clear fire only on the first level-3 clear
            // recorded in this PlayerPrefs storage.
            int hasCleared = PlayerPrefs.GetInt("lvl3clear", 0);
            if (hasCleared == 0)
            {
                PlayerPrefs.SetInt("lvl3clear", 1);
                AppsFlyer.trackRichEvent("af_level3_clear", new Dictionary<string, string>()
                {
                    { "af_success", "success"}
                });
                Debug.Log("Clear the stage 3.");
                PlayerPrefs.Save();
            }
            else
            {
                Debug.Log("Already cleared this level before");
            }
        }

        title.text = string.Format( "LEVEL {0}", info.levelNumber );
		title.Commit();

		if( info.fromScene == "PlayScene" ) {
            // Only the improvement over the previous grade is paid. For prevGrade 1 and currGrade
            // 3, the loop adds 2+3+5 and subtracts 2, paying 8. If currGrade is at or below
            // prevGrade the sum is zero or negative, so nothing is paid.
            int coinReward = 0;
            for (int n = 0; n < REWARD_COIN.Length; ++n) {
                if (n < info.currGrade) {
                    coinReward += REWARD_COIN[n];
                }

                if (n < info.prevGrade) {
                    coinReward -= REWARD_COIN[n];
                }
            }

            if (coinReward > 0) {
                Wallet.Gain( "coin", coinReward, "clear" );
                Wallet.Save();
                DWATTHelper.logEvent("Earn", coinReward.ToString(), "Stage_" + info.levelNumber.ToString());
            }

            coin.SetActive( true );
			// The counter starts at "+ 0" and is counted up by the star callbacks in
			// ShowStarEffect.
			coinText.text = "+ 0";
			coinText.Commit();

			// The score moves up to make room for the coin row, and is centred when that row is
			// hidden.
			scoreText.transform.localPosition = new Vector3( 0f, 0.46f, -1f );
		} else {
			coin.SetActive( false );
			scoreText.transform.localPosition = new Vector3( 0f, 0f, -1f );
		}

		scoreText.text = string.Format( "Your Score {0:#,###0}", info.score );
		scoreText.Commit();

		nextButton.gameObject.SetActive( true );
		nextButton.localScale = Vector3.one;

		// Markers appear only for stars beyond prevGrade, which are the stars that pay now.
		// ShowStarEffect reads activeSelf to decide which stars add to the displayed total.
		for(int n=0; n<rewards.Length; ++n)
			rewards[n].SetActive( n >= info.prevGrade );

		for(int n=0; n<particles.Length; ++n)
			particles[n].SetActive( false );

		for(int n=0; n<buttons.Length; ++n)
			buttons[n].ResetButton();

		panelType = PANEL_TYPE.NONE;
		
		messageList[0].SetActive( false );
		
		// The panel is parked off to the right at x = 15; OnCompleteStarEffect slides it to x = 0.
		bottomPanel.localPosition = new Vector3( 15f, -8.68f, 0f );

		ShowStarEffect( info.currGrade, OnCompleteStarEffect );

		BMSoundHelper.Play( "clear" );
		BMSoundHelper.Play( "popup" );
    }

    public void OnLeavePopup() {
		if( seq != null ) {
			seq.Kill();
			seq = null;
		}

		// Stopping by name works only because OnCompleteStarEffect starts the coroutine with the
		// same string.
		StopCoroutine( "CoFadeInButtons" );		
    }

    void OnEscape() {
        Scene.ClosePopup("ClearPopup", CLEAR_RESULT.NEXT_LEVEL);
    }

    void OnClickLevel(tk2dUIItem item) {
		BMSoundHelper.Play("button_click");
        Scene.ClosePopup("ClearPopup", CLEAR_RESULT.CLOSE);
    }

    void OnClickNext(tk2dUIItem item) {
		BMSoundHelper.Play( "ice_crush_click" );
        Scene.ClosePopup("ClearPopup", CLEAR_RESULT.NEXT_LEVEL);
    }

    void OnClickReplay(tk2dUIItem item) {
        BMSoundHelper.Play("button_click");
        Scene.ClosePopup("ClearPopup", CLEAR_RESULT.REPLAY);
    }

    /// <summary>
    /// For RATE, Rated is set and saved before the store opens, so repeated taps do nothing more.
    /// The thank-you popup follows one second later through Invoke.
    /// </summary>
    void OnClickRateOrShare(tk2dUIItem item) {
		if( panelType == PANEL_TYPE.NONE )
			return;

		if (panelType == PANEL_TYPE.RATE) {
			BMSoundHelper.Play("button_click");
			if (!DataContainer<Root>.Data.gameData.record.Rated) {

				DataContainer<Root>.Data.gameData.record.Rated = true;
				DataContainer<Root>.Data.gameData.SaveContext();
				UncleBill.OpenStore (null, true);

				Invoke ("ShowThankyouPopup", 1f);

				DWATTHelper.logEvent ("Click", "Rate_Clear", "Stage_" + info.levelNumber.ToString ());
			}
		} 

		bottomPanel.localPosition = new Vector3( 15f, -8.68f, 0f );
	}

	void ShowThankyouPopup() {
		Scene.ShowPopup ("ThankyouPopup");
	}

	void ShowStarEffect(int starCount, System.Action callback) {
		Debugger.Assert( callback != null, "ClearPopupHandler.ShowStarEffect : Callback is null." );

		// Each star's duration shrinks as the grade rises: 1 star takes 0.5 s, 3 stars take 0.3 s
		// each. Stars play one after another, so star n starts at 0.5 + n × duration.
		float duration = 0.6f - starCount * 0.1f;
		float startTime = 0.5f;
		int totalReward = 0;
		
		seq = new Sequence( new SequenceParms().OnComplete( () => callback() ) );
        seq.AppendInterval(0.5f);

		// The scene stays locked until FadeInButtonsCallback unlocks it after the buttons have
		// faded in.
		seq.InsertCallback( startTime+0.01f, () => Scene.Lock() );

		for(int n=0; n<stars.Length; ++n) {
			stars[n].transform.localScale = Vector3.one;
			stars[n].color = new Color( 1f, 1f, 1f, 0f );

			if( n < starCount ) {
				stars[n].gameObject.SetActive( true );

				// From() makes the star shrink from 6× to its normal scale while the next tween
				// raises its alpha from 0 to 1.
				seq.Insert( startTime, HOTween.From( stars[n].transform, duration, new TweenParms().Prop("localScale", Vector3.one*6f).Ease( EaseType.EaseInQuart ) ) );
                seq.Insert( startTime, HOTween.To( stars[n], duration, new TweenParms().Prop("color", Color.white).Ease( EaseType.EaseInQuart ) ) );
				// Copying n gives each closure its own index instead of the loop's final value.
				int idx = n;
				seq.InsertCallback(startTime+duration, () => {
					particles[idx].SetActive( true );

					// For prevGrade 1 and currGrade 3, star 0's marker is hidden, so stars 1 and 2
					// count the text to "+ 3" and then "+ 8". This matches the amount paid in
					// OnEnterPopup.
					if( rewards[idx].activeSelf ) {
						totalReward += REWARD_COIN[idx];
                        coinText.IncreaseNumberWithAnimation(totalReward, duration, (text) => {
                            return "+ " + text;
                        });
                    }

                    BMSoundHelper.Play("starAchieved" + (idx + 1));
                });

				startTime += duration;
			} else {
				stars[n].gameObject.SetActive( false );
			}
		}

		character.spriteName = "redhood_happy" + starCount;
        seq.Play();	
	}

	/// <summary>
	/// If a panel type is set, any running panel tween is finished first, then the panel slides to
	/// x = 0 over 0.7 s and an exposure event is logged. The button fade always starts.
	/// </summary>
	void OnCompleteStarEffect() {
		if( panelType != PANEL_TYPE.NONE ) {
			if( panelTweener != null && !panelTweener.destroyed )
				panelTweener.Complete();

			Vector3 panelPos = bottomPanel.localPosition;
			panelPos.x = 0;

			TweenParms parms = new TweenParms()
				.Prop( "localPosition", panelPos ).Ease( EaseType.Linear );
			panelTweener = HOTween.To( bottomPanel, 0.7f, parms );


			if (panelType == PANEL_TYPE.RATE) {
				DWATTHelper.logEvent ("Exposure", "Rate_Clear", "Stage_" + info.levelNumber.ToString ());
			} else {
                if (Director.EnableRewardOfShare()) {
                    // 리워드인  상황
                    DWATTHelper.logEvent("Exposure", "Share_Clear", "Reward");
                } else {
                    // 논리워드인 상황
                    DWATTHelper.logEvent("Exposure", "Share_Clear", "Non-Reward");
                }
            }

        }

		StartCoroutine( "CoFadeInButtons" );
	}
	
	void FadeInButtonsCallback() {
		for(int n=0; n<buttons.Length; ++n)
			buttons[n].buttonCollider.enabled = true;

		Scene.Unlock();
	}

	/// <summary>
	/// Buttons fade in 0.33 s apart; with three buttons, that is about one second before the
	/// colliders are enabled and the scene unlocks.
	/// </summary>
	IEnumerator CoFadeInButtons() {
		for(int n=0; n<buttons.Length; ++n) {
			buttons[n].FadeIn( 0.33f );
			yield return new WaitForSeconds( 0.33f );
		}

		FadeInButtonsCallback();
	}

    /// <summary>
    /// Returns true only when all hold: not from WeekdaysQuestPlayScene, not already exposed, not
    /// yet rated, a three-star grade, and a theme index other than 0.
    /// </summary>
    bool ShowRatePopupAsPossible()
    {
        if (info.fromScene == "WeekdaysQuestPlayScene")
        {
            return false;
        }

        if (isRateExposured == true)
        {
            return false;
        }
        
        if (DataContainer<Root>.Data.gameData.record.Rated == true)
        {
			return false;
		}
        
        if (info.currGrade < 3)
        {
			return false;
		}

        if (DataContainer<Root>.Data.currentTheme.Index == 0)
        {
            return false;
        }

        return true;
    }

}
