/*
 * Runs the world-screen overlay: on entry it reads save data, PlayerPrefs and the local clock to
 * decide which buttons show (calendar, quests, sales, CP, inventory), then starts a one-second
 * countdown coroutine for each timed button and fills a pooled minimap list. OnEnterUIOveray and
 * OnLeaveUIOveray must be called in pairs, because entry subscribes to static events and starts
 * coroutines and tweens, and leaving undoes each of them. The sale buttons keep their state in
 * PlayerPrefs strings in yyyyMMddHHmmss form, and reading that state can also rewrite it. Click
 * handlers play a sound, then open a popup or change scene.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using PriveLio;
using PriveLio.WeekendQuest;
using PriveLio.RESTKit;
using Holoville.HOTween;
using PriveLio.ServerClock;

public class WorldOverlayHandler : MonoBehaviour, IUIOverlay, IHandlerBase
{
	[SerializeField]
	private Camera cam;

	[SerializeField]
	private GameObject curtain;

	public tk2dTextMesh totalStarCount;
	public tk2dTextMesh coinCount;

	public tk2dTextMesh weekendCollect;
	public tk2dTextMesh weekendQuestTime;
	public tk2dTextMesh weekdaysQuestTime;
	public tk2dTextMesh sixtyPercentOffCoinsSale1Time;
	public tk2dTextMesh weekendSaleTimerText;

	public tk2dTextMesh sweettasteboxTimerText;

	public tk2dSlicedSprite contentsBg;
	public GameObject me;
	public GameObject googlePlay;
	public GameObject gameCenter;
	public GameObject calendar;
	public GameObject calendarWarnning;
	public GameObject dataSync;
	public GameObject weekendQuest;
	public GameObject weekdaysQuest;
	public GameObject itemInventory;
	public GameObject itemInventoryWarnning;
	/// <summary>
	/// Exactly two entries are expected; SetCPButton indexes 0 and 1 directly.
	/// </summary>
	public GameObject[] CPbuttons = new GameObject[2];
	public GameObject sixtyPercentOffCoinsSale1Button;
	public GameObject weekendSaleButton;
	public GameObject sweettasteboxButton;

	public GameObject minimapRoot;
	public GameObject rightContentsRoot;
	public GameObject minimapButton;
	public Transform minimap;
	public GameObject minimapCurtain;
	/// <summary>
	/// Holds "A" or "B" for whichever CP button SetCPButton revealed, so the click can log which
	/// variant was shown.
	/// </summary>
	private string CpIconType = "";
	public Transform minimapContentsRoot;
	public tk2dUIScrollableArea minimapListScroll;

	public GameObject cheatField;
	/// <summary>
	/// Shared by SetRewardTime, which loads it, and CoCalendarTimer, which counts down to it.
	/// </summary>
	private DateTime rewardTime = new DateTime();

	#region Properties
	/// <summary>
	/// Uses local time: Saturday and Sunday all day, plus Friday from 18:00. For example, Friday
	/// 17:59 gives false and Friday 18:00 gives true.
	/// </summary>
	public bool IsWeekEnd
	{
		get
		{
			if( DateTime.Now.DayOfWeek == DayOfWeek.Saturday || DateTime.Now.DayOfWeek == DayOfWeek.Sunday )
			{
				return true;
			}
			else if( DateTime.Now.DayOfWeek == DayOfWeek.Friday )
			{
				if( DateTime.Now.Hour >= 18 )
				{
					return true;
				}
			}
			return false;
		}
	}

	/// <summary>
	/// Gives midnight at the start of the next Monday when called Friday to Sunday, and otherwise
	/// the next midnight. The "000000" in the format is copied as literal text, so the round trip
	/// through a string drops the time of day. For example, Friday at 20:00 plus 3 days is Monday,
	/// which parses to Monday 00:00.
	/// </summary>
	DateTime WeekendSaleEndTime
	{
		get
		{
			int lastDay = 1;
			if( DateTime.Now.DayOfWeek == DayOfWeek.Friday )
			{
				lastDay = 3;
			}
			else if( DateTime.Now.DayOfWeek == DayOfWeek.Saturday )
			{
				lastDay = 2;
			}

			string formatString = "yyyyMMddHHmmss";
			string date = DateTime.Now.AddDays( lastDay ).ToString( "yyyyMMdd000000" );
			return DateTime.ParseExact( date, formatString, null );
		}
	}
	#endregion

	public void DoDataExchange()
	{
	}

	#region IUIOverlay implementation
	/// <summary>
	/// Subscribing here without a matching OnLeaveUIOveray would register the handlers twice on the
	/// next entry.
	/// </summary>
	public void OnEnterUIOveray( object param )
	{
		Wallet.itemChangedCallback += OnChangedItem;
		MinimapItem.onClickMinimapTheme += OnClickMiniMapTheme;

		UpdateCoinCountInfo();
		UpdateStarInfo();

		googlePlay.SetActive( true );
		gameCenter.SetActive( false );

		// The calendar only appears once this level is open. Showing it also moves the data-sync
		// button and makes the background 100 units taller, so the layout stays matched to the
		// buttons that are visible.
		if( DataContainer<Data.Root>.Data.themes[0].episodes[1].levels[1].Opened == true )
		{
			calendar.SetActive( true );

			dataSync.transform.localPosition = new Vector3( -1.9f, -10.3f, -1f );
			SetRewardTime();
			contentsBg.dimensions = new Vector2( 165, 570 );
		}
		else
		{
			calendar.SetActive( false );
			dataSync.transform.localPosition = new Vector3( -1.9f, -8.1f, -1f );
			contentsBg.dimensions = new Vector2( 165, 470 );
		}

		SetWeekendQuest();
		SetWeekdaysQuest();
		SetItemInventory();
		SetSaleButton();
		SetCPButton();
		UpdateMinimapItem();

		cheatField.gameObject.SetActive(false);
	}

	/// <summary>
	/// StopCoroutine with a string only stops coroutines started by the string overload of
	/// StartCoroutine, which is what every Set method here uses, so the two must stay the same
	/// form.
	/// </summary>
	public void OnLeaveUIOveray()
	{
		Wallet.itemChangedCallback -= OnChangedItem;
		MinimapItem.onClickMinimapTheme -= OnClickMiniMapTheme;

		StopCoroutine( "CoCalendarTimer" );
		StopCoroutine( "CoWeekendQuestTimer" );
		StopCoroutine( "CoWeekdaysQuestTimer" );
		StopCoroutine( "CoSixtyPercentOffCoinsSale1Timer" );
		StopCoroutine( "CoWeekendSaleTimer" );
		StopCoroutine( "CoSweetTasteBoxTimer" );
		
		HOTween.Kill( itemInventory.transform );
		HOTween.Kill( calendar.transform );

		ItemInventoryPopupHandler.ResetRecentlyGetRewarded();

		// Returns the minimap items to the pool and empties the list, so the next entry rebuilds
		// them from scratch in UpdateMinimapItem.
		for( int i = 0; i < minimapItemList.Count; i++ )
		{
			BMPool.Abandon( minimapItemList[i].gameObject );
		}
		minimapItemList.Clear();
	}
	#endregion

	public void ShowME( bool isActive )
	{
		me.SetActive( isActive );
	}

	#region Calender
	/// <summary>
	/// Killing the tween and resetting the scale first stops pulse tweens from stacking when this
	/// runs again, as it does after the calendar popup closes.
	/// </summary>
	public void SetRewardTime()
	{
		HOTween.Kill( calendar.transform );
		calendar.transform.localScale = Vector3.one;

		// If the key is missing or cannot be parsed, TryParse leaves rewardTime at
		// DateTime.MinValue, which is earlier than now, so the warning and pulse are shown.
		DateTime.TryParse( PlayerPrefs.GetString( "dailyRewardDate" ), out rewardTime );

		if( rewardTime < DateTime.Now )
		{
			calendarWarnning.SetActive( true );
			TweenParms parm = new TweenParms().Prop( "localScale", Vector3.one * 1.1f ).Loops( -1, LoopType.Yoyo );
			HOTween.To( calendar.transform, 0.7f, parm );
		}
		else
		{
			calendarWarnning.SetActive( false );
			StopCoroutine( "CoCalendarTimer" );
			StartCoroutine( "CoCalendarTimer" );
		}
	}

	/// <summary>
	/// Checks the time once a second and, when it runs out, starts the same warning pulse that
	/// SetRewardTime uses for a reward that is already due.
	/// </summary>
	IEnumerator CoCalendarTimer()
	{
		var remain = rewardTime - DateTime.Now;

		// A negative span keeps negative parts and ends the loop at once.
		while( remain.Days > 0 || remain.Seconds > 0 || remain.Minutes > 0 || remain.Hours > 0 )
		{
			remain = rewardTime - DateTime.Now;
			yield return new WaitForSeconds( 1 );
		}

		HOTween.Kill( calendar.transform );
		calendar.transform.localScale = Vector3.one;
		calendarWarnning.SetActive( true );
		TweenParms parm = new TweenParms().Prop( "localScale", Vector3.one * 1.1f ).Loops( -1, LoopType.Yoyo );
		HOTween.To( calendar.transform, 0.7f, parm );
	}
	#endregion

	#region WeekendQuest

	public void SetWeekendQuest()
	{
		// The quest number must be below 3 both to show the button and because it is used below as
		// an index into the event's quests.
		bool isActive = QuestHelper.IsShowWeekendQuest() && QuestHelper.GetQuestNumber() < 3;

		weekendQuest.SetActive( isActive );

		if( isActive )
		{
			StopCoroutine( "CoWeekendQuestTimer" );
			StartCoroutine( "CoWeekendQuestTimer" );

			Data.WeekendQuest quest = QuestHelper.GetEvent().quests[QuestHelper.GetQuestNumber()];

			weekendCollect.text = string.Format( "{0}/{1}", QuestHelper.GetCollectCount(), quest.quantity );
			weekendCollect.Commit();
		}
	}

	public void SetWeekdaysQuest()
	{
		bool isActive = QuestHelper.IsShowWeekdaysQuest() && QuestHelper.IsGetWeekdaysQuestReward() == false;

		weekdaysQuest.SetActive( isActive );

		if( isActive )
		{
			StopCoroutine( "CoWeekdaysQuestTimer" );
			StartCoroutine( "CoWeekdaysQuestTimer" );
		}
	}

	IEnumerator CoWeekendQuestTimer()
	{
		var endDate = QuestHelper.GetWeekendEndDate();
		var remain = endDate - DateTime.Now;

		while( remain.Days > 0 || remain.Seconds > 0 || remain.Minutes > 0 || remain.Hours > 0 )
		{
			remain = endDate - DateTime.Now;

			// Whole days are folded into the hours field; for example, 1 day 3 h 5 m 9 s shows as
			// "27:05:09". D2 is only a minimum width, so 100 hours or more shows three digits.
			int hours = 24 * remain.Days + remain.Hours ;

			weekendQuestTime.text = string.Format( "{0:D2}:{1:D2}:{2:D2}", hours, remain.Minutes, remain.Seconds );
			weekendQuestTime.Commit();
			yield return new WaitForSeconds( 1 );
		}

		weekendQuestTime.text = string.Format( "00:00:00" );
		weekendQuestTime.Commit();
	}

	IEnumerator CoWeekdaysQuestTimer()
	{
		var endDate = QuestHelper.GetWeekdaysEndDate();
		var remain = endDate - DateTime.Now;

		while( remain.Days > 0 || remain.Seconds > 0 || remain.Minutes > 0 || remain.Hours > 0 )
		{
			remain = endDate - DateTime.Now;

			int hours = 24 * remain.Days + remain.Hours ;

			weekdaysQuestTime.text = string.Format( "{0:D2}:{1:D2}:{2:D2}", hours, remain.Minutes, remain.Seconds );
			weekdaysQuestTime.Commit();
			yield return new WaitForSeconds( 1 );
		}

		weekdaysQuestTime.text = string.Format( "00:00:00" );
		weekdaysQuestTime.Commit();
	}
	#endregion

	#region CoSixtyPercentOffCoinsSale1Timer
	IEnumerator CoSixtyPercentOffCoinsSale1Timer()
	{
		string formatString = "yyyyMMddHHmmss";
		// If no end time is stored, the countdown targets 24 hours from now.
		string dateString = PlayerPrefs.GetString("60PerOffCoinsSale1EndTime","NONE");

		if( dateString == "NONE" )
		{
			dateString = DateTime.Now.AddDays(1).ToString( "yyyyMMddHHmmss" );
		}

		DateTime SaleEndTime = DateTime.ParseExact( dateString, formatString, null );

		var remainTime = SaleEndTime - DateTime.Now;

		while( remainTime.Days > 0 || remainTime.Seconds > 0 || remainTime.Minutes > 0 || remainTime.Hours > 0 )
		{
			remainTime = SaleEndTime - DateTime.Now;
			sixtyPercentOffCoinsSale1Time.text = string.Format(  "{0:D2}:{1:D2}:{2:D2}", remainTime.Hours + (remainTime.Days*24), remainTime.Minutes, remainTime.Seconds );
			yield return new WaitForSeconds( 1 );
		}

		sixtyPercentOffCoinsSale1Time.text = string.Format( "00:00:00:00" );
		
		// Hides the button once the countdown passes zero, without waiting for the next overlay
		// entry.
		sixtyPercentOffCoinsSale1Button.SetActive( false );
	}
	#endregion

	#region CoWeekendSaleTimer

	IEnumerator CoWeekendSaleTimer()
	{
		var remain = WeekendSaleEndTime - DateTime.Now;

		while( remain.Days > 0 || remain.Seconds > 0 || remain.Minutes > 0 || remain.Hours > 0 )
		{
			remain = WeekendSaleEndTime - DateTime.Now;

			int hours = 24 * remain.Days + remain.Hours ;


			weekendSaleTimerText.text = string.Format( "{0:D2}:{1:D2}:{2:D2}", hours, remain.Minutes, remain.Seconds );
			yield return new WaitForSeconds( 1 );
		}

		weekendSaleTimerText.text = string.Format( "00:00:00" );
		weekendSaleButton.SetActive( false );
	}
	#endregion

	#region CoSweetTasteBoxTimer
	IEnumerator CoSweetTasteBoxTimer()
	{
		string formatString = "yyyyMMddHHmmss";
		string dateString = PlayerPrefs.GetString("SweetTasteBoxEndTime","NONE");

		if( dateString == "NONE" )
		{
			dateString = DateTime.Now.AddDays(1).ToString( "yyyyMMddHHmmss" );
		}

		DateTime SaleEndTime = DateTime.ParseExact( dateString, formatString, null );

		var remainTime = SaleEndTime - DateTime.Now;

		while( remainTime.Days > 0 || remainTime.Seconds > 0 || remainTime.Minutes > 0 || remainTime.Hours > 0 )
		{
			remainTime = SaleEndTime - DateTime.Now;
			sweettasteboxTimerText.text = string.Format(  "{0:D2}:{1:D2}:{2:D2}", remainTime.Hours + (remainTime.Days*24), remainTime.Minutes, remainTime.Seconds );
			yield return new WaitForSeconds( 1 );
		}

		sweettasteboxTimerText.text = string.Format( "00:00:00:00" );
		
		sweettasteboxButton.SetActive( false );
	}
	#endregion

	#region ItemInventory

	public void SetItemInventory()
	{
		itemInventoryWarnning.SetActive( ItemInventoryPopupHandler.IsRecentlyGetRewarded() );
		HOTween.Kill( itemInventory.transform );
		itemInventory.transform.localScale = Vector3.one;

		if( ItemInventoryPopupHandler.IsRecentlyGetRewarded() )
		{
			TweenParms parm = new TweenParms().Prop( "localScale", Vector3.one * 1.1f ).Loops( -1, LoopType.Yoyo );
			HOTween.To( itemInventory.transform, 0.7f, parm );
		}
	}

	#endregion

	#region CP Button
	private void SetCPButton()
	{
		CPbuttons[0].gameObject.SetActive(false);
		CPbuttons[1].gameObject.SetActive(false);

		// The CP button only appears once more than 574 levels have been cleared in total.
		if(574 < DataContainer<Data.Root>.Data.TotalClearedLevelCount)
		{
			// The integer overload of Random.Range excludes its maximum, so this gives 0 or 1, an
			// even choice between the two buttons.
			int cpIconIndex = UnityEngine.Random.Range(0,2);
			CpIconType = cpIconIndex == 0 ? "A" : "B";
			CPbuttons[cpIconIndex].gameObject.SetActive(true);
		}
	}
	#endregion

	public void OnChangedItem( InventoryItem item, int count )
	{
		// Coin updates are skipped while the calendar popup is open; that popup's close callback
		// in OnClickCalendar refreshes the count instead.
		if( Scene.CurrentPopup().name == "CalendarPopup" )
			return;

		UpdateCoinCountInfo();
	}

	void UpdateCoinCountInfo()
	{
		int coin = Wallet.GetItemCount( "coin" );

		// Adds group separators and shows zero as "0"; for example, 1234567 becomes "1,234,567".
		coinCount.text = string.Format( "{0:#,###0}", coin );
		coinCount.Commit();
	}

	void UpdateStarInfo()
	{
		totalStarCount.text = string.Format( "{0:#,###0}", DataContainer<Data.Root>.Data.TotalStarCount );
		totalStarCount.Commit();
	}

	void OnClickBack()
	{
		BMSoundHelper.Play( "button_click", false );

		Scene.ChangeUnityScene( "MainScene", "MainScene", null, "Loading" );
	}

	void OnClickCoinStore()
	{
		BMSoundHelper.Play( "button_click", false );

		Scene.ShowPopup( "StorePopup" );
	}

	void OnClickSetting( tk2dUIItem item )
	{
		BMSoundHelper.Play( "button_click", false );

		Scene.ShowPopup( "SettingPopup" );
	}

	void OnClickGoToLastLevel( tk2dUIItem item )
	{
		BMSoundHelper.Play( "button_click", false );

		Scene.SendMessage<WorldSceneHandler>( "GoToLastLevel" );
	}

	void OnClickGameService( tk2dUIItem item )
	{
		BMSoundHelper.Play( "button_click", false );

		Scene.ShowPopup( "GameServicePopup" );
	}

	void OnClickWeekendQuest( tk2dUIItem item )
	{
		// Clicks are ignored while WorldSceneHandler.isMove is set.
		if( WorldSceneHandler.isMove )
		{
			return;
		}

		BMSoundHelper.Play( "button_click", false );

		Scene.ShowPopup( "WeekendQuestPopup", WEEKEND_QUEST_TYPE.ALL );
	}

	void OnClickWeekdaysQuest( tk2dUIItem item )
	{
		BMSoundHelper.Play( "button_click", false );

		Scene.ChangeUnityScene( "WeekdaysQuestScene", "WeekdaysQuestScene", "NONE", "Loading" );
	}

	void OnClickCalendar( tk2dUIItem item )
	{
		BMSoundHelper.Play( "button_click", false );

		// The callback runs when the popup returns; it refreshes coins and restarts the calendar
		// state from the updated "dailyRewardDate".
		Scene.ShowPopup( "CalendarPopup", null, result =>
		{
			UpdateCoinCountInfo();

			SetRewardTime();
		});

	}

	void OnClickItemInventory( tk2dUIItem item )
	{
		BMSoundHelper.Play( "button_click", false );

		itemInventoryWarnning.SetActive(false);
		HOTween.Kill( itemInventory.transform );

		Scene.ShowPopup( "ItemInventoryPopup" );
	}
	
	void OnClickCPButton( tk2dUIItem item )
	{
		BMSoundHelper.Play( "button_click", false );

		// The popup receives the source tag "CP_ICON", and the event logs the variant stored in
		// CpIconType.
		Scene.ShowPopup( "Lollipop2Popup", "CP_ICON" );
		DWATTHelper.logEvent("CpIcon",CpIconType);
	}

	void OnClickDataSync( tk2dUIItem item )
	{
		BMSoundHelper.Play( "button_click", false );

		if( PlayerPrefs.HasKey( "DATASYNC_FB_USERID" ) == true )
		{
			Scene.ShowPopup( "DataSyncSaveLoadPopup" );
		}
		else
		{
			Scene.ShowPopup( "DataSyncConnectPopup" );
		}
	}



	public void OnClickInputCheatBtn( tk2dUIItem item )
	{
		// The button's GameObject name must be an integer string, or Convert.ToInt32 throws a
		// FormatException.
		int themeIndex = Convert.ToInt32(item.gameObject.name);
		Scene.SendMessage<WorldSceneHandler>( "OnClickCheat", themeIndex );
	}

	void OnClickEasterSale()
	{
		BMSoundHelper.Play( "button_click", false );

		Scene.ShowPopup( "EasterSalePopup" );
	}

	#region Special Sale

	void OnClickMegaSale()
	{
		BMSoundHelper.Play( "button_click", false );

		Scene.ShowPopup( "MegaSalePopup" );
	}
	#endregion
	
	#region 60PerOffCoinsSale1
	void OnClick60PerOffCoinsSale1()
	{
		BMSoundHelper.Play( "button_click", false );

		Scene.ShowPopup( "SixtyPercentOffCoinsSale1Popup" );
	}

	void OnClick60PerOffCoinsSale2()
	{
		BMSoundHelper.Play( "button_click", false );

		Scene.ShowPopup( "SixtyPercentOffCoinsSale2Popup" );
	}
	#endregion

	#region StarterPack

	void OnClickStarterPack()
	{
		BMSoundHelper.Play( "button_click", false );

		Scene.ShowPopup( "StarterPackPopup" );
	}
	#endregion

	#region WeekendSale
	void OnClickWeekendSale()
	{
		BMSoundHelper.Play( "button_click", false );

		Scene.ShowPopup( "WeekendSalePopup" );
	}
	#endregion

	#region SweetTasteBox
	void OnClickSweetTasteBox()
	{
		BMSoundHelper.Play( "button_click", false );

		Scene.ShowPopup( "SweetTasteBoxPopup" );
	}
	#endregion
	#region SetSaleButton
	void SetSixtyPercentOffCoinsSale1Button()
	{
		if( IsRemain60PerOffCoinsSale1Button() == true )
		{
			sixtyPercentOffCoinsSale1Button.SetActive( true );

			StopCoroutine( "CoSixtyPercentOffCoinsSale1Timer" );
			StartCoroutine( "CoSixtyPercentOffCoinsSale1Timer" );
		}
		else
		{
			sixtyPercentOffCoinsSale1Button.SetActive( false );
		}
	}

	void SetWeekendSaleButton()
	{
		if( IsWeekEnd )
		{
			weekendSaleButton.SetActive( true );

			StopCoroutine( "CoWeekendSaleTimer" );
			StartCoroutine( "CoWeekendSaleTimer" );
		}
		else
		{
			weekendSaleButton.SetActive( false );
		}
	}

	void SetSweetTasteBoxButton()
	{
		if( IsRemainSweetTasteBoxButton() == true )
		{
			sweettasteboxButton.SetActive( true );

			StopCoroutine( "CoSweetTasteBoxTimer" );
			StartCoroutine( "CoSweetTasteBoxTimer" );
		}
		else
		{
			sweettasteboxButton.SetActive( false );
		}
	}

	/// <summary>
	/// Decides whether the 60%-off button shows, and may save new times as it goes. A missing end
	/// time starts a 2-day window. A purchase hides the button for 14 days. An expired window stays
	/// hidden until it is 14 days past its end, then a new 2-day window starts.
	/// </summary>
	bool IsRemain60PerOffCoinsSale1Button()
	{
		string endTimeString = PlayerPrefs.GetString( "60PerOffCoinsSale1EndTime", "NONE" );
		string buyTimeString = PlayerPrefs.GetString( "60PerOffCoinsSale1BuyTime", "NONE" );
		string formatString = "yyyyMMddHHmmss";

		if( endTimeString == "NONE" )
		{
			endTimeString = DateTime.Now.AddDays( 2 ).ToString( "yyyyMMddHHmmss" );
			PlayerPrefs.SetString( "60PerOffCoinsSale1EndTime", endTimeString );
			PlayerPrefs.Save();
		}

		// For example, with a purchase on day 0, the button is hidden through day 14. After that,
		// a new window is saved that ends on day 16, and the method returns true.
		if( buyTimeString != "NONE" )
		{
			DateTime buyTime = DateTime.ParseExact( buyTimeString, formatString, null );
			DateTime nextOpenTime = buyTime.AddDays( 14 );

			if( DateTime.Compare( nextOpenTime, DateTime.Now ) >= 0 )
			{
				return false;
			}

			// The buy time is reset to NONE, so the regular expiry cycle takes over again.
			endTimeString = nextOpenTime.AddDays( 2 ).ToString( "yyyyMMddHHmmss" );
			PlayerPrefs.SetString( "60PerOffCoinsSale1EndTime", endTimeString );
			PlayerPrefs.SetString( "60PerOffCoinsSale1BuyTime", "NONE" );
			PlayerPrefs.Save();
			return true;
		}

		DateTime endTime = DateTime.ParseExact( endTimeString, formatString, null );
		TimeSpan remain = endTime - DateTime.Now;

		if( remain.TotalSeconds > 0 )
		{
			return true;
		}

		// For example, with an end time 5 days ago, remain is about -5 days and the result is
		// false. Once it is 14 or more days ago, a new window ending two days from now is saved.
		if( remain.TotalDays <= -14 )
		{
			endTimeString = DateTime.Now.AddDays( 2 ).ToString( "yyyyMMddHHmmss" );
			PlayerPrefs.SetString( "60PerOffCoinsSale1EndTime", endTimeString );
			PlayerPrefs.Save();
			return true;
		}

		return false;
	}

	/// <summary>
	/// Limits the automatic popup: it shows if it has never been seen or was last seen at least 14
	/// days ago. This method only reads the seen time and never writes it.
	/// </summary>
	bool IsAvailable60PerOffCoinsSale1()
	{
		bool isAvailable = false;
		string formatString = "yyyyMMddHHmmss";
		string sawTimeString = PlayerPrefs.GetString( "60PerOffCoinsSale1PopupSawTime", "NONE" );
		int intervalDays = 14;

		if( sawTimeString == "NONE" )
		{
			isAvailable = true;
		}
		else
		{
			DateTime sawTime = DateTime.ParseExact( sawTimeString, formatString, null );
			isAvailable = ( DateTime.Now - sawTime ).TotalDays >= intervalDays;
		}

		return isAvailable;
	}

	/// <summary>
	/// Follows the same pattern as IsRemain60PerOffCoinsSale1Button, but the result is always false
	/// before a fixed start date. It uses a 1-day window, a one-month lockout after a purchase, and
	/// a restart 3 days after a window expires.
	/// </summary>
	bool IsRemainSweetTasteBoxButton()
	{
		DateTime startDate = new DateTime( 2018, 4, 10 );
		if( DateTime.Compare( startDate, DateTime.Now ) > 0 )
		{
			return false;
		}

		string endTimeString = PlayerPrefs.GetString( "SweetTasteBoxEndTime", "NONE" );
		string buyTimeString = PlayerPrefs.GetString( "SweetTasteBoxBuyTime", "NONE" );
		string formatString = "yyyyMMddHHmmss";

		if( endTimeString == "NONE" )
		{
			endTimeString = DateTime.Now.AddDays( 1 ).ToString( "yyyyMMddHHmmss" );
			PlayerPrefs.SetString( "SweetTasteBoxEndTime", endTimeString );
			PlayerPrefs.Save();
		}

		if( buyTimeString != "NONE" )
		{
			DateTime buyTime = DateTime.ParseExact( buyTimeString, formatString, null );
			// AddMonths clamps to the last day of a shorter month, so a purchase on January 31
			// reopens on the last day of February.
			DateTime nextOpenTime = buyTime.AddMonths( 1 );

			if( DateTime.Compare( nextOpenTime, DateTime.Now ) >= 0 )
			{
				return false;
			}

			endTimeString = nextOpenTime.AddDays( 1 ).ToString( "yyyyMMddHHmmss" );
			PlayerPrefs.SetString( "SweetTasteBoxEndTime", endTimeString );
			PlayerPrefs.SetString( "SweetTasteBoxBuyTime", "NONE" );
			PlayerPrefs.Save();
			return true;
		}

		DateTime endTime = DateTime.ParseExact( endTimeString, formatString, null );
		TimeSpan remain = endTime - DateTime.Now;

		if( remain.TotalSeconds > 0 )
		{
			return true;
		}

		if( remain.TotalDays <= -3 )
		{
			endTimeString = DateTime.Now.AddDays( 1 ).ToString( "yyyyMMddHHmmss" );
			PlayerPrefs.SetString( "SweetTasteBoxEndTime", endTimeString );
			PlayerPrefs.Save();
			return true;
		}

		return false;
	}

	/// <summary>
	/// Any recorded purchase blocks the automatic popup. Otherwise it shows if never seen, or if
	/// last seen at least 3 days ago.
	/// </summary>
	bool IsAvailableSweetTasteBox()
	{
		bool isAvailable = false;
		string formatString = "yyyyMMddHHmmss";
		string sawTimeString = PlayerPrefs.GetString( "SweetTasteBoxPopupSawTime", "NONE" );
		string buyTimeString = PlayerPrefs.GetString( "SweetTasteBoxBuyTime", "NONE" );
		int intervalDays = 3;

		if( buyTimeString != "NONE" )
		{
			return false;
		}

		if( sawTimeString == "NONE" )
		{
			isAvailable = true;
		}
		else
		{
			DateTime sawTime = DateTime.ParseExact( sawTimeString, formatString, null );
			isAvailable = ( DateTime.Now - sawTime ).TotalDays >= intervalDays;
		}

		return isAvailable;
	}

	/// <summary>
	/// Only queues the popup, so it shows after other queued popups. Calling it can also save new
	/// PlayerPrefs times through IsRemain60PerOffCoinsSale1Button.
	/// </summary>
	void Show60PerOffCoinsSale1Popup()
	{
		if( IsRemain60PerOffCoinsSale1Button() && IsAvailable60PerOffCoinsSale1() )
		{
			Scene.QueuePopup( "SixtyPercentOffCoinsSale1Popup" );
		}
	}

	void ShowWeekendSalePopup()
	{
		// Setting the Director flag right after queuing means the popup is queued at most once
		// while that flag stays true.
		if( IsWeekEnd && Director.IsSawWeekendSalePopup == false )
		{
			Scene.QueuePopup( "WeekendSalePopup" );
			Director.IsSawWeekendSalePopup = true;
		}
	}

	void ShowSweetTasteBoxPopup()
	{
		if( IsRemainSweetTasteBoxButton() && IsAvailableSweetTasteBox() )
		{
			Scene.QueuePopup( "SweetTasteBoxPopup" );
		}
	}

	/// <summary>
	/// Each call sets the button's visibility and, when shown, restarts its countdown coroutine.
	/// </summary>
	void SetSaleButton()
	{
		SetSixtyPercentOffCoinsSale1Button();
		SetSweetTasteBoxButton();
		SetWeekendSaleButton();
	}

	void HideSixtyPercentOffSale1Button()
	{
		sixtyPercentOffCoinsSale1Button.SetActive( false );
	}

	void HideSweetTasteBoxButton()
	{
		sweettasteboxButton.SetActive( false );
	}
	#endregion

	#region Minimap

	List<MinimapItem> minimapItemList = new List<MinimapItem>();
	
	/// <summary>
	/// The first call creates one pooled item for every theme whose index is a multiple of 3, going
	/// from the last theme to the first and stepping down 2.2 units from y -4.9. For example, with
	/// 10 themes the items are T10, T07, T04 and T01 at y -4.9, -7.1, -9.3 and -11.5. Later calls
	/// reuse the items in the same order, so the theme count must not change while the list is
	/// filled.
	/// </summary>
	void UpdateMinimapItem()
	{
		if( minimapItemList.Count == 0 )
		{
			Vector3 itemPos = new Vector3( 0, -4.9f, -2.5f );

			for( int i = DataContainer<Data.Root>.Data.themes.Length - 1; i >= 0; i-- )
			{
				if( i % 3 != 0 )
					continue;

				MinimapItem item = BMPool.GetItem<MinimapItem>( "MinimapItem", minimapContentsRoot );

				// The two-digit number is the theme index plus one; OnClickMiniMapTheme reads the
				// last two characters back to get the theme.
				item.name = "T" + (i + 1).ToString( "00" );

				item.transform.localPosition = itemPos;
				itemPos.y -= 2.2f;

				item.UpdateItem( DataContainer<Data.Root>.Data.themes[i] );

				minimapItemList.Add( item );
			}
		}
		else
		{
			int j = 0;
			for( int i = DataContainer<Data.Root>.Data.themes.Length - 1; i >= 0; i-- )
			{
				if( i % 3 != 0 )
					continue;

				minimapItemList[j].UpdateItem( DataContainer<Data.Root>.Data.themes[i] );
				j++;
			}
		}
		SetMinimap();
	}

	void SetMinimap()
	{
		// If theme 3 is still locked, the list is scrolled to 0.84.
		if( DataContainer<Data.Root>.Data.themes[3].record.IsOpened == false )
		{
			minimapListScroll.Value = 0.84f;
		}

		// Uses integer division; for example, 10 themes give 10 / 3 + 1 = 4.
		minimapListScroll.ContentLength = ( DataContainer<Data.Root>.Data.themes.Length / 3 ) + 1;
	}

	void OnClickMinimapButton()
	{
		BMSoundHelper.Play( "button_click", false );

		ShowOrHideMinimap();
	}

	void OnClickMiniMapTheme(string itemName)
	{
		BMSoundHelper.Play( "button_click", false );

		// For example, "T07" gives "07", which becomes theme index 6; "T00" gives -1 and is
		// rejected below.
		string unlockedStr = itemName.Substring( itemName.Length - 2, 2 );

		int themeIndex = System.Convert.ToInt32( unlockedStr ) - 1;

		if( themeIndex < 0 )
			return;

		// Locked themes can only be opened from the minimap when cheats are enabled.
		if( PriveLio.Profile.IsEnableCheat  == false && DataContainer<Data.Root>.Data.themes[themeIndex].record.IsOpened == false )
			return;

		Scene.SendMessage<WorldSceneHandler>( "GoToTheme", themeIndex );
		ShowOrHideMinimap();
	}

	/// <summary>
	/// A false isOpen is the path ShowOrHideMinimap takes to show the minimap: it slides to x -3.0,
	/// turns on the curtain, refreshes the items and hides the right-side contents. A true isOpen
	/// slides it to x 3.8 and removes the curtain.
	/// </summary>
	void SlideMiniMap( bool isOpen, bool isAnimate = true )
	{
		Vector3 minimapPos = Vector3.zero;

		if( isOpen == false )
		{
			BMSoundHelper.Play( "popup", false );
			minimapPos = new Vector3( -3.0f, 0, -7f );
			minimapCurtain.SetActive( true );
			UpdateMinimapItem();
			rightContentsRoot.SetActive( false );
			minimapButton.SetActive( true );
		}
		else
		{
			minimapPos = new Vector3( 3.8f, 0, -7f);
			minimapCurtain.SetActive( false );
		}

		if( isAnimate == true )
		{
			HOTween.To( minimap, 0.2f, new TweenParms().Prop( "localPosition", minimapPos ).Ease( EaseType.Linear ).OnComplete( () =>
			{
				// The right-side contents and the minimap button change back only after the
				// closing slide completes.
				if( isOpen )
				{
					rightContentsRoot.SetActive( true );
					minimapButton.SetActive( false );
				}
			} ) );
		}
		else
		{
			minimap.transform.localPosition = minimapPos;
		}
	}

	/// <summary>
	/// Tracks whether the minimap is shown; only ShowOrHideMinimap changes it, and both background
	/// clicks and theme clicks close the minimap through that method.
	/// </summary>
	bool isMiniMapOpen = false;

	void OnClickBackground()
	{
		BMSoundHelper.Play( "button_click", false );

		if( isMiniMapOpen == true )
		{
			ShowOrHideMinimap();
		}
	}

	void ShowOrHideMinimap()
	{
		// The root is turned on in both directions, so the first open works even when the root
		// starts inactive.
		minimapRoot.SetActive( true );
		if( isMiniMapOpen == false )
		{
			SlideMiniMap( false, true );
			isMiniMapOpen = true;
		}
		else
		{
			SlideMiniMap( true, true );
			isMiniMapOpen = false;
		}
	}
	#endregion
}
