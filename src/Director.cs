/*
 * Sets up the app once at launch and stays alive across scene loads. Awake configures the screen,
 * frame rate, tween pool, platform and data layers, Facebook, per-clip sound limits and scene
 * transitions. Start decides whether ads run and then loads the main scene. While enabled, it
 * watches wallet changes so an ad-free grant stops ads at once. Push tokens from Firebase go to
 * analytics and AppsFlyer through a static handler that is subscribed here and removed on quit.
 */
using PriveLio;
using PriveLio.Diagnostics;
using DG.Tweening;
using Facebook.Unity;
using Firebase.Analytics;
using Firebase.Messaging;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Director : MonoBehaviour
{
    public static bool UseForceSeed;

    public static bool ADClearPopup;

    public static bool ExposuredRate;

    public static int UPDATE_POPUP_VALUE = 4;

    public static bool IsSawWeekendSalePopup;

    private static bool sendTokenToAppsFlyer;

    /// <summary>
    /// Awake
    /// </summary>
	void Awake()
	{
		Screen.fullScreen = false;
		// The handler is static, so it does not depend on this instance; OnApplicationQuit removes
		// it.
		FirebaseMessaging.TokenReceived += OnFIRTokenReceived;

        DontDestroyOnLoad(gameObject);
		Application.targetFrameRate = 60;

		// Presizes DOTween for 3000 tweeners and 1000 sequences so the pool does not have to grow
		// during play.
		DOTween.SetTweensCapacity(3000, 1000);

		PriveLio.Platform.Init();
		DataContainer<Data.Root>.Data.Initialize();

		// facebook 초기화
		if (FB.IsInitialized) {
			FB.ActivateApp();
		} else {
			FB.Init(() => { FB.ActivateApp(); });
		}

		// 동시에 재생할 수 있는 오디오의 개수 제한
		// 동시에 너무 많이 재생되서 전달이 안되는 경우가 생긴다.
		BMSoundHelper.SetMaxChannelForClip("coin2", 1);
		BMSoundHelper.SetMaxChannelForClip("goal_get", 1);

		BMSoundHelper.SetMaxChannelForClip("tm", 1);
		BMSoundHelper.SetMaxChannelForClip("3m", 1);
		BMSoundHelper.SetMaxChannelForClip("4m", 1);
		BMSoundHelper.SetMaxChannelForClip("5m", 1);

		BMSoundHelper.SetMaxChannelForClip("ice_destroy", 1);
		BMSoundHelper.SetMaxChannelForClip("snow_destroy", 1);
		BMSoundHelper.SetMaxChannelForClip("penguin_jump", 1);
		BMSoundHelper.SetMaxChannelForClip("penguin_destroy", 1);
		BMSoundHelper.SetMaxChannelForClip("spiralsnow_destroy", 1);
		BMSoundHelper.SetMaxChannelForClip("dispenser_release", 1);
		BMSoundHelper.SetMaxChannelForClip("Timebomb_destroy", 1);
		BMSoundHelper.SetMaxChannelForClip("mysteryjewel_crack", 1);

		BMSoundHelper.SetMaxChannelForClip("yeti_damage", 1);

		// Every listed clip is capped at one simultaneous voice except bomb, which allows five.
		BMSoundHelper.SetMaxChannelForClip("bomb", 5);

		BMSoundHelper.SetMaxChannelForClip("Timebomb_ticking", 1);
		BMSoundHelper.SetMaxChannelForClip("Timebomb_danger", 1);
		BMSoundHelper.SetMaxChannelForClip("Timebomb_explode2", 1);
		Scene.EnableAndroidEscapeEvent = true;
		Scene.SceneChangeTime = 0.7f;
		Scene.TransitionName = "Delay";
	}

    /// <summary>
    /// Start
    /// </summary>
	void Start()
	{
		// When IsRich is false, ads run, and interstitials are held back for 180 seconds on a
		// first run. Otherwise ads stop and the banner is hidden.
		if (!PriveLio.Store.UncleBill.IsRich)
		{
			Context.AdManager.Run(273);

            // 첫 플레이 시 광고 무조건 나올 수 있으니 3분간 막음
            if(Context.BMPlatform.isFirstRun)
            {
                Context.AdManager.SkipInterstitial(180);
            }
            
		}else{
			Context.AdManager.Stop();
            BannerAnchor.BannerActive = false;
		}
		Scene.ChangeUnityScene("MainScene", "MainScene", null, "Loading_Splash");
	}

    /// <summary>
    /// OnGUI
    /// </summary>
    void OnGUI()
    {
        // 일단 기본 게이지는 숨김.
        GUI.Label(new Rect(0f, 0, 1f, 1f), string.Empty);
    }

    void Update()
    {
    }

	/// <summary>
	/// OnEnable and OnDisable pair the wallet subscription, so a disabled Director gets no item
	/// changes and is never subscribed twice.
	/// </summary>
	void OnEnable()
	{
		Wallet.itemChangedCallback += OnChangeItem;
	}

    void OnDisable()
    {
		Wallet.itemChangedCallback -= OnChangeItem;
    }
    
	//-------------------------------------------------------------------------
	// Wallet 이벤트 처리
	void OnChangeItem(InventoryItem item, int count)
	{
        PriveLio.Diagnostics.Debugger.Assert(item != null, "Director.InventoryItem : Item is null.");
		
        // Only adsfree is handled. Ads stop when the banner is still active and the new count is
        // positive, so a later grant does nothing more.
        switch(item.id)
        {
       		case "adsfree":
                if (BannerAnchor.BannerActive && count > 0)
                {
                    Context.AdManager.Stop();
                    BannerAnchor.BannerActive = false;
                }    		
				break;
        }
	}
    
	// 광고가 닫힌 시점
	void OnClosedAd()
	{
	}

    void OnApplicationPause(bool isPause)
    {
        // 퍼즈 끝난 상태
        if( !isPause )
        {
            // On resume, an open game service popup is told to switch its button to the signed-out
            // state.
            if(Scene.IsPopupOpen() && Scene.CurrentPopup().Equals("GameServicePopup") )
            {
                Scene.SendMessage<GameServicePopupHandler>("SetButtonSignOut");
            }
        }
    }
    
    void OnApplicationQuit()
    {
        FirebaseMessaging.TokenReceived -= OnFIRTokenReceived;
        Firebase.FirebaseApp.DefaultInstance.Dispose();
    }

    private static void OnFIRTokenReceived(object sender, TokenReceivedEventArgs token)
    {
        Debugger.Log("devicetoken:" + token.Token);
        DWATTHelper.logEvent("devicetoken", new System.Object[] { token.Token});
        AppsFlyer.updateServerUninstallToken(token.Token);
    }

    /// <summary>
    /// 하루에 한번씩 주어지는 공유 보상 받을 수 있더라
    /// </summary>
    /// <returns>보상 활성화 가능? = true</returns>
    public static bool EnableRewardOfShare()
    {
        if(!PlayerPrefs.HasKey("lastShare"))
        {
            return true;
        }

        DateTime lastDt = new DateTime();
        if(DateTime.TryParse(PlayerPrefs.GetString("lastShare"), out lastDt))
        {
            // The reward is available once a full day has passed: a share stored at 10:00 allows
            // the next reward from 10:00 the following day. No stored value, or one that fails to
            // parse, also counts as available.
            return lastDt.AddDays(1) <= DateTime.Now;
        }else{
            return true;
        }
    }

	public static void InspectPublicField(object o)
	{
    }

	/// <summary>
	/// 레벨 이미지를 사용하기 시작하면서(빌트인)
	/// 레벨 캐시 로딩하는데 시간이 너무 오래 걸림. (지연요소 발견함)
	/// </summary>
	IEnumerator CoWarmUpLevel()
	{
		// Spreads the warm-up over 40 frames, passing a count that grows by 5 each frame, from 5
		// up to 200.
		for(int i = 0; i < 40; ++i)
		{
			BMPool.WarmUpItem("Level", (i + 1) * 5);
			yield return null;
		}
	}

	IEnumerator CoWarmUpBlockCrash()
	{
		for(int i = 0; i < 20; ++i)
		{
			BMPool.WarmUpItem("BlockCrash", (i + 1) * 2);
			yield return null;
		}
	}

	IEnumerator CoWarmUpGainedMissionItem2()
	{
		for(int i = 0; i < 20; ++i)
		{
			BMPool.WarmUpItem("GainedMissionItem2", (i + 1));
			yield return null;
		}
	}

	IEnumerator CoWarmUpShaded1()
	{
		for(int i = 0; i < 20; ++i)
		{
			BMPool.WarmUpItem("Shaded1", (i + 1));
			yield return null;
		}
	}
}
