/*
 * Drives the world map scene: on entry it builds one ThemeItem per theme, keeps only the themes
 * near the viewport populated with pooled level markers, places and animates the character, and
 * opens the follow-up popups. OnEnterScene reads the scene parameters, picks the current theme and
 * level with SetCurrentTheme and SetCurrentLevel, and then either calls CoUpdateThemeItems or
 * MoveCharacter. MoveCharacter leads to CoRewardJewelBox and CoNextLevel for a forward move, or to
 * CoGetReward when an episode reward is pending. CoScrollManager polls the scroll position and
 * refreshes the visible theme window. The static lastLevel caps which levels are built and chosen,
 * and the static isMove blocks level clicks while the character is moving.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using BMCommon;

public class WorldSceneHandler : MonoBehaviour, IGameScene, IHandlerBase
{
	/// <summary>
	/// 현재 마지막으로 클리어한 레벨입니다.
	/// </summary>
	public static int lastLevel = 1305;

	/// <summary>
	/// Holds the camera reference; none of the methods below read it.
	/// </summary>
	[SerializeField]
	private Camera cam;
	[SerializeField]
	private GameObject curtain;
	/// <summary>
	/// themeObjs is indexed by theme.Index when items are built, and it is scanned in array order
	/// to find the first theme that IsViewTheme reports for the current scroll offset.
	/// </summary>
	[SerializeField]
	private WorldMapTheme[] themeObjs;
	[SerializeField]
	private GameObject commingsoon;
	/// <summary>
	/// Static flag that is true while the character moves between levels. OnClickLevel ignores
	/// clicks while it is set, and both CoNextLevel and OnLeaveScene clear it.
	/// </summary>
	public static bool isMove;
	/// <summary>
	/// Character object; its local position is set from the current theme root plus the position of
	/// the current level.
	/// </summary>
	public GameObject ME;
	public tk2dTextMesh description;
	public GameObject lollipop2Boss;

	// 마지막으로 선택한 Theme, Level
	private Data.Level currentLevel;			// Next Clear Level

	/// <summary>
	/// Looping bounce tween on the character. It is killed before any new move or bounce, and on
	/// scene exit, so two tweens never drive the same transform.
	/// </summary>
	private Sequence seq;

	private float contentLength;
	/// <summary>
	/// Index of the theme the viewport is centred on; CoUpdateThemeItems builds this theme and its
	/// two neighbours.
	/// </summary>
	private int viewThemeIndex;
	public tk2dUIScrollableArea scroll;
	/// <summary>
	/// Theme indexes whose level items are built at the moment. It persists across scene re-entries
	/// and is emptied only when the dataSync parameter is passed.
	/// </summary>
	private List<int> viewThemeIndexs = new List<int>();
	/// <summary>
	/// Exact cleared-level count at which ShowCPPopup may show its one-time popup after a clear;
	/// counts above it trigger the queued variant.
	/// </summary>
	private int cpPopupShowLevel = 575;


	public void DoDataExchange()
	{
	}

	/// <summary>
	/// Expects a Dictionary&lt;string, object&gt;. The optional keys are moveType ("NONE", "READY"
	/// or "MOVE"), currentLevel, fromPopup and dataSync. Any other parameter type is logged and the
	/// scene continues with the defaults.
	/// </summary>
	public void OnEnterScene(object param)
	{
		PriveLio.Diagnostics.Debugger.Assert(param != null, "WorldSceneHandler.OnEnterScene param is null");

		QuestHelper.Init();
		QuestHelper.WeekdaysInit();

		Scene.ShowOverlay("WorldOverlay", null);

		// With the defaults "NONE" and an empty fromPopup, the character is placed without
		// animation and ShowCPPopup returns early.
		string moveType = "NONE";
		string fromPopup = string.Empty;

		// 초기화
		currentLevel = null;
		this.description.text = "COMING\nSOON!";
		this.description.gameObject.SetActive(false);
		this.lollipop2Boss.SetActive(false);

		// The check uses an exact type comparison, so a subclass of the dictionary falls into the
		// error branch.
		if(param.GetType() == typeof(Dictionary<string, object>))
		{
			Dictionary<string, object> paramToDic = (Dictionary<string, object>)param;
			if(paramToDic.ContainsKey("moveType"))
			{
				moveType = (string)paramToDic["moveType"];
			}

			if(paramToDic.ContainsKey("currentLevel"))
			{
				currentLevel = (Data.Level)paramToDic["currentLevel"];
			}

			if(paramToDic.ContainsKey("fromPopup"))
			{
				fromPopup = (string)paramToDic["fromPopup"];
			}

			// dataSync re-selects the theme from the saved records and empties viewThemeIndexs, so
			// the next CoUpdateThemeItems call rebuilds every theme in the window from scratch.
			if(paramToDic.ContainsKey("dataSync"))
			{
				SetCurrentTheme();
				// prev는 current와 같게
				viewThemeIndex = DataContainer<Data.Root>.Data.currentTheme.Index;
				// 뷰에 있는 ThemeItem 인덱스 초기화
				viewThemeIndexs.Clear();
			}
		}
		else
		{
			Debug.LogError("TYPE ERROR");
		}

		// currentTheme must be set before its Index is read on the next line; SetCurrentTheme
		// falls back to the previous value when no theme qualifies.
		if(DataContainer<Data.Root>.Data.currentTheme == null)
		{
			SetCurrentTheme();
		}
		viewThemeIndex = DataContainer<Data.Root>.Data.currentTheme.Index;
		// On the first entry no theme items exist. They must be built before SetScroll, because
		// GetLevelPositionY reads their roots and level positions.
		if (themeItems == null)
		{
			MakeThemeItems ();
			SetScroll ();
			StartCoroutine (CoUpdateThemeItems (-1, true, moveType, false));
		}
		else
		{
			// On re-entry the visible theme is taken from the container's current scroll offset.
			// The index computed just above becomes the previous index that CoUpdateThemeItems
			// uses to discard old items.
			bool isExist = false;
			int prevViewThemeIndex = viewThemeIndex;
			float y = scroll.contentContainer.transform.localPosition.y;
			for (int i = 0, li = themeObjs.Length; i < li; i++)
			{
				if (themeObjs [i].IsViewTheme (y))
				{
					viewThemeIndex = i;
					isExist = true;
					break;
				}
			}
			if (isExist)
			{
				StartCoroutine (CoUpdateThemeItems (prevViewThemeIndex, true, moveType, false));
			}
			else
			{
				// When no theme reports itself as visible, the item window is left as it is and
				// only the character is placed.
				MoveCharacter (moveType);
			}
		}
		// ThemeItem 뷰 인덱스 관리
		StartCoroutine ("CoScrollManager");


		// The boss button is shown only at exactly this cleared count. SetScroll can also switch
		// it on or off independently, depending on the lastepisode flag.
		if (DataContainer<Data.Root>.Data.TotalClearedLevelCount == 1285)
		{
			this.lollipop2Boss.SetActive (true);
		}

		// The other popups and the quest timers start only after the update notice closes, or at
		// once when there is no notice. This keeps them queued behind it.
		ShowUpdatePopup(() =>
			{
				ShowSalePopup();
				ShowCalendarPopup();
				StartQuestTimer();
				ShowLastEpisodePopup();
				ShowCPPopup(fromPopup);

			});


	}

	/// <summary>
	/// The end of the map depends on the lastepisode flag. When it is 1, the map ends at lastLevel
	/// with the marker 5.3 above it. Otherwise it ends at level 1025 with the marker 4 above it.
	/// The scroll length is that level's height plus 14.
	/// </summary>
	private void SetScroll()
	{
		int useLastlevel = 0;
		int lastepisode = 0;
		float calY = 0.0f; ;
		lastepisode = PlayerPrefs.GetInt("lastepisode");
		if (lastepisode == 1)
		{
			useLastlevel = WorldSceneHandler.lastLevel;
			calY = 5.3f;
			lollipop2Boss.SetActive(true);
			description.gameObject.SetActive(false);
		}
		else
		{
			useLastlevel = 1025;
			calY = 4f;
			lollipop2Boss.SetActive(false);
			description.gameObject.SetActive(true);
		}
		// This local hides the field of the same name, so the field is not updated here.
		float contentLength = GetLevelPositionY(useLastlevel);
		this.scroll.ContentLength = contentLength + 14f;
		this.commingsoon.transform.localPosition = new Vector3(0f, contentLength + calY, -13f);
	}

	/// <summary>
	/// Walks the themes, accumulating level counts, to find the theme that holds the 1-based global
	/// level number. It returns -1 when the number is 0 or below, or beyond the total.
	/// </summary>
	private float GetLevelPositionY(int levelIndex)
	{
		int source = 0, start = 0;
		for (int i = 0, li = DataContainer<Data.Root>.Data.themes.Length; i < li; i++)
		{
			start = source;
			source += DataContainer<Data.Root>.Data.themes [i].levels.Length;
			if(start < levelIndex && levelIndex <= source)
			{
				// The height comes from the per-theme positions. Example: themes of 20 and 30 levels
				// with levelIndex 25 give start 20, so position entry 4 of theme 1.
				return themeItems[i].root.transform.localPosition.y + themeItems[i].root.levelPositions[levelIndex - start - 1].y;
			}
		}
		return -1f;
	}

	void SetCommingSoonImage()
	{
	}

	/// <summary>
	/// Waits for the weekend quest visibility to flip, then re-initialises quests, tells the
	/// overlay, restarts itself to wait for the next flip, and offers the quest popup. It does
	/// nothing until at least 23 levels are cleared.
	/// </summary>
	private IEnumerator CoWeekendQuestTimer()
	{
		if (DataContainer<Data.Root>.Data.TotalClearedLevelCount < 23)
		{
			yield break;
		}
		// The starting value is the negation of the current state, so the loop keeps polling once
		// a second while the state is unchanged. For example, if the state is false now, prev is
		// true, and the loop exits once the state becomes true.
		bool prevWeekendQuest = !QuestHelper.IsShowWeekendQuest();
		while(prevWeekendQuest != QuestHelper.IsShowWeekendQuest())
		{
			yield return new WaitForSeconds(1f);
		}
		QuestHelper.Init();
		Scene.SendMessage<WorldOverlayHandler>("SetWeekendQuest", null, SendMessageOptions.RequireReceiver);

		// The coroutine restarts itself by name so that OnLeaveScene can stop the whole chain with
		// StopCoroutine on the same string.
		StartCoroutine("CoWeekendQuestTimer");

		ShowQuestPopup();
	}

	/// <summary>
	/// Same flip-and-restart polling as the weekend timer, but for weekday quests, and it starts
	/// only from 50 cleared levels.
	/// </summary>
	private IEnumerator CoWeekdaysQuestTimer()
	{
		if (DataContainer<Data.Root>.Data.TotalClearedLevelCount < 50)
		{
			yield break;
		}
		bool prevWeekdaysQuest = !QuestHelper.IsShowWeekdaysQuest();
		while(prevWeekdaysQuest != QuestHelper.IsShowWeekdaysQuest())
		{
			yield return new WaitForSeconds(1f);
		}
		QuestHelper.WeekdaysInit();
		Scene.SendMessage<WorldOverlayHandler>("SetWeekdaysQuest", null, SendMessageOptions.RequireReceiver);

		StartCoroutine("CoWeekdaysQuestTimer");

		ShowQuestPopup();
	}

	/// <summary>
	/// The scroll manager is stopped first and restarted last, because it computes the character's
	/// scroll value only once when it starts.
	/// </summary>
	public void GoToLastLevel()
	{
		this.StopCoroutine("CoScrollManager");
		int prevViewThemeIndex = this.viewThemeIndex;
		SetCurrentTheme();
		SetCurrentLevel();
		this.viewThemeIndex = DataContainer<Data.Root>.Data.currentTheme.Index;
		StartCoroutine(CoUpdateThemeItems(prevViewThemeIndex, true, "NONE", true));
		this.StartCoroutine("CoScrollManager");
	}

	/// <summary>
	/// Jumps to the first level of the given theme without moving the character. The index must be
	/// a valid position in the themes array.
	/// </summary>
	public void GoToTheme(int themeIndex)
	{
		this.StopCoroutine("CoScrollManager");
		int prevViewThemeIndex = this.viewThemeIndex;
		DataContainer<Data.Root>.Data.currentTheme = DataContainer<Data.Root>.Data.themes[themeIndex];
		currentLevel = DataContainer<Data.Root>.Data.themes[themeIndex].levels[0];
		this.viewThemeIndex = DataContainer<Data.Root>.Data.currentTheme.Index;
		StartCoroutine(CoUpdateThemeItems(prevViewThemeIndex, false, "NONE", true));
		this.StartCoroutine("CoScrollManager");
	}

	/// <summary>
	/// currentTheme를 가장 마지막의 open된 theme로 설정
	/// </summary>
	void SetCurrentTheme()
	{
		// Starts from the existing theme so that the previous value is kept when no theme
		// qualifies.
		Data.Theme b_currentTheme = DataContainer<Data.Root>.Data.currentTheme;
		int count = 0;
		foreach (Data.Theme theme in DataContainer<Data.Root>.Data.themes)
		{
			// The chosen theme is the last opened one whose first global level comes before
			// lastLevel. For example, with three 20-level themes and lastLevel 50, the starting
			// counts 0, 20 and 40 all pass. With a fourth theme the start of 60 fails, so it is
			// skipped even if it is opened.
			if (theme.record.IsOpened && count < lastLevel)
			{
				b_currentTheme = theme;
			}
			count += theme.levels.Length;
		}

		PriveLio.Diagnostics.Debugger.Assert(b_currentTheme != null);

		DataContainer<Data.Root>.Data.currentTheme = b_currentTheme;
	}

	System.Collections.Generic.Dictionary<int, ThemeItem> themeItems;
	/// <summary>
	/// Builds one ThemeItem per data theme, keyed by theme.Index, and binds it to the themeObjs
	/// entry at that index. Setup may also open episodes and the next theme as a side effect.
	/// </summary>
	void MakeThemeItems()
	{

		this.themeItems = new System.Collections.Generic.Dictionary<int, ThemeItem>();
		for (int i = 0; i < DataContainer<Data.Root>.Data.themes.Length; i++)
		{
			Data.Theme theme = DataContainer<Data.Root>.Data.themes[i];
			ThemeItem themeItem = new ThemeItem();
			themeItem.Setup(themeObjs[theme.Index], theme);
			this.themeItems.Add(theme.Index, themeItem);
		}
	}
	/// <summary>
	/// viewThemeIndex에 맞는 ThemeItem의 인덱스를 viewThemeItemsIndex에 넣고, 특정 조건에 맞는 indexs 외에 비활성화 시킴
	/// </summary>
	IEnumerator CoUpdateThemeItems(int prevViewThemeIndex, bool isMoveCharacter, string moveType, bool isScrollMoveToCharacter)
	{
		List<int> updateThemeIndexs = new List<int>();
		// The window is the view index plus one neighbour on each side, clamped to the array. For
		// example, a view index of 0 with 5 themes gives 0 and 1, and a view index of 4 gives 3
		// and 4.
		for (int i = Mathf.Max(this.viewThemeIndex - 1, 0), li = Mathf.Min(this.viewThemeIndex + 1, DataContainer<Data.Root>.Data.themes.Length - 1); i <= li; i++)
		{
			updateThemeIndexs.Add(i);
		}

		int currentThemeItemIndex = -1;
		for(int i = 0; i < this.viewThemeIndexs.Count; i++)
		{
			// Entries outside the window are abandoned. Removing an entry shifts the list down, so
			// i-- revisits the same slot.
			if(!updateThemeIndexs.Contains(viewThemeIndexs[i]))
			{
				// clear해서 current theme가 바뀔 경우 currentThemeIndex는 보존
				if(viewThemeIndexs[i] == prevViewThemeIndex)
				{
					// The entry for the previous view index is skipped inside the loop and
					// abandoned just after it, so every index outside the window still ends up
					// released.
					currentThemeItemIndex = viewThemeIndexs[i];
				}
				else
				{
					themeItems[this.viewThemeIndexs[i]].Abandon();
					this.viewThemeIndexs.Remove(this.viewThemeIndexs[i]);
					i--;
				}
			}
		}
		// 보존해둔 것 abandon
		if(currentThemeItemIndex > -1)
		{
			themeItems[currentThemeItemIndex].Abandon();
			this.viewThemeIndexs.Remove(currentThemeItemIndex);
		}

		// Only themes that are new to the window are rebuilt; themes already present keep their
		// existing level items.
		for(int i = 0, li = updateThemeIndexs.Count; i < li; i++)
		{
			if(!viewThemeIndexs.Contains(updateThemeIndexs[i]))
			{
				themeItems[updateThemeIndexs[i]].Update();
				viewThemeIndexs.Add(updateThemeIndexs[i]);
			}
		}

		// This loop indexes the dictionary by 0..Count-1, so it relies on theme indexes running
		// contiguously from zero.
		for(int i = 0, li = themeItems.Count; i < li; i++)
		{
			themeItems[i].root.gameObject.SetActive(viewThemeIndexs.Contains(i));
		}

		if (isMoveCharacter)
		{
			MoveCharacter(moveType);
		}
		if(isScrollMoveToCharacter)
		{
			// currentLevel must be set here, because its Index selects the level position to
			// scroll to.
			ScrollMoveToCharacter(themeItems[DataContainer<Data.Root>.Data.currentTheme.Index].root.transform.localPosition.y + themeItems[DataContainer<Data.Root>.Data.currentTheme.Index].root.levelPositions[currentLevel.Index].y);
		}
		yield return null;
	}

	/// <summary>
	/// Refreshes the current theme and level when none is set or when a move was requested. A READY
	/// or MOVE request animates from the previous level to the current one. Otherwise a pending
	/// episode reward is played, or the character is placed directly.
	/// </summary>
	void MoveCharacter(string moveType)
	{
		bool useSpline = true;
		if (currentLevel == null || moveType != "NONE")
		{
			SetCurrentTheme();
			SetCurrentLevel();
		}

		if (moveType.Equals("READY") || moveType.Equals("MOVE"))
		{
			Data.Theme fTheme = null;
			Data.Theme tTheme = null;
			Data.Level fLevel = null;
			Data.Level tLevel = null;
			// The first level of a later theme is entered from the last level of the previous
			// theme. The spline belongs to a single theme, so this crossing uses a straight tween
			// instead.
			if (DataContainer<Data.Root>.Data.currentTheme.Index > 0 && currentLevel.Index == 0)
			{
				int preLevelIndex = DataContainer<Data.Root>.Data.themes[DataContainer<Data.Root>.Data.currentTheme.Index - 1].levels.Length - 1;
				fTheme = DataContainer<Data.Root>.Data.themes[DataContainer<Data.Root>.Data.currentTheme.Index - 1];
				tTheme = DataContainer<Data.Root>.Data.currentTheme;
				fLevel = DataContainer<Data.Root>.Data.themes[DataContainer<Data.Root>.Data.currentTheme.Index - 1].levels[preLevelIndex];
				tLevel = currentLevel;
				useSpline = false;
			}
			else
			{
				fTheme = DataContainer<Data.Root>.Data.currentTheme;
				tTheme = fTheme;
				// Within a theme the move starts one level back, so this branch expects
				// currentLevel.Index of at least 1.
				fLevel = DataContainer<Data.Root>.Data.currentTheme.levels[currentLevel.Index - 1];
				tLevel = currentLevel;
			}

			PriveLio.Diagnostics.Debugger.Assert(fTheme != null, "MoveCharacter : Null fromTheme");
			PriveLio.Diagnostics.Debugger.Assert(tTheme != null, "MoveCharacter : Null toTheme");
			PriveLio.Diagnostics.Debugger.Assert(fLevel != null, "MoveCharacter : Null fromLevel");
			PriveLio.Diagnostics.Debugger.Assert(tLevel != null, "MoveCharacter : Null toLevel");

			StartCoroutine(CoRewardJewelBox(fTheme, tTheme, fLevel, tLevel, useSpline, moveType));
			// Scrolls to the starting level so the move begins on screen.
			ScrollMoveToCharacter(themeItems[fTheme.Index].root.transform.localPosition.y + themeItems[fTheme.Index].root.levelPositions[fLevel.Index].y);
		}
		else
		{
			if (CanGetReward())
			{
				StartCoroutine("CoGetReward");
			}
			else
			{
				// The character is first placed at the level that was current on entry, and the
				// scroll is set from it. The level is then recomputed and the character is placed
				// again. The star animation started in between still uses the current level it
				// reads when it runs.
				this.ME.transform.localPosition = themeItems[DataContainer<Data.Root>.Data.currentTheme.Index].root.transform.localPosition + themeItems[DataContainer<Data.Root>.Data.currentTheme.Index].root.levelPositions[currentLevel.Index];
				ScrollMoveToCharacter(this.ME.transform.localPosition.y);
				StartCoroutine(CoUpdatePlayedTheme(DataContainer<Data.Root>.Data.currentTheme.Index));
				SetCurrentTheme();
				SetCurrentLevel();
				this.ME.transform.localPosition = themeItems[DataContainer<Data.Root>.Data.currentTheme.Index].root.transform.localPosition + themeItems[DataContainer<Data.Root>.Data.currentTheme.Index].root.levelPositions[currentLevel.Index];
				CharacterBounce();
				SetJewelBox();
				ShowQuestPopup();
			}
		}
	}

	/// <summary>
	/// True only when the current level is the last one of its episode, is cleared, its reward has
	/// not been gained, and the episode gives a positive coin reward.
	/// </summary>
	bool CanGetReward()
	{
		Data.Episode episode = DataContainer<Data.Root>.Data.GetEpisode(DataContainer<Data.Root>.Data.currentTheme, currentLevel);
		int lastIdx = episode.levels.Count - 1;
		if(episode.levels[lastIdx] == currentLevel && currentLevel.record.Cleared && !episode.record.GainedReward && episode.rewardCoin > 0)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Opens the chest on the current level's marker and waits 3.5 seconds for it to play. Once the
	/// episode clear popup closes, it runs the same placement steps as the direct branch of
	/// MoveCharacter.
	/// </summary>
	IEnumerator CoGetReward()
	{
		Data.Episode episode = DataContainer<Data.Root>.Data.GetEpisode(DataContainer<Data.Root>.Data.currentTheme, currentLevel);
		ThemeItem theme = themeItems[DataContainer<Data.Root>.Data.currentTheme.Index];
		LevelItem item = theme.levelItems[currentLevel.Index];

		item.OpenJewelBox();
		yield return new WaitForSeconds(3.5f);

		Scene.QueuePopup("EpisodeClearPopup", episode, (obj) =>
			{
				item.SetJewelBox(episode);
				this.ME.transform.localPosition = themeItems[DataContainer<Data.Root>.Data.currentTheme.Index].root.transform.localPosition + themeItems[DataContainer<Data.Root>.Data.currentTheme.Index].root.levelPositions[currentLevel.Index];
				ScrollMoveToCharacter(this.ME.transform.localPosition.y);
				StartCoroutine(CoUpdatePlayedTheme(DataContainer<Data.Root>.Data.currentTheme.Index));
				SetCurrentTheme();
				SetCurrentLevel();
				this.ME.transform.localPosition = themeItems[DataContainer<Data.Root>.Data.currentTheme.Index].root.transform.localPosition + themeItems[DataContainer<Data.Root>.Data.currentTheme.Index].root.levelPositions[currentLevel.Index];
				CharacterBounce();
				SetJewelBox();
				ShowQuestPopup();
			});
	}


	/// <summary>
	/// Waits for the star animation, which is started by name so OnLeaveScene can stop it. It then
	/// refreshes every built level marker of the given theme from the data.
	/// </summary>
	IEnumerator CoUpdatePlayedTheme(int currentThemeIndex)
	{
		yield return StartCoroutine("CoAnimationStar");

		ThemeItem themeItem = themeItems[currentThemeIndex];
		Data.Theme theme = DataContainer<Data.Root>.Data.themes[currentThemeIndex];
		List<LevelItem> levelItems = themeItem.levelItems;
		for (int i = 0, li = levelItems.Count; i < li; i++)
		{
			levelItems[i].UpdateItem(theme, levelItems[i].level);
		}
	}

	/// <summary>
	/// Maps a map height to a 0..1 scroll value with a 7-unit offset. For example, with a height of
	/// 27, a content length of 100 and a visible length of 20, the value is (27-7)/80 = 0.25. The
	/// first five levels of the first theme pin the scroll to 0.
	/// </summary>
	void ScrollMoveToCharacter(float scrollY)
	{
		if (DataContainer<Data.Root>.Data.currentTheme.Index == 0 && currentLevel.Index >= 0 && currentLevel.Index < 5)
		{
			this.scroll.Value = 0f;
		}
		else
		{
			this.scroll.Value = (scrollY - 7f) / (this.scroll.ContentLength - this.scroll.VisibleAreaLength);
		}
	}

	void SetCurrentLevel()
	{
		int index = 0;
		// Keeps the last level that is opened and whose GlobalIndex does not exceed lastLevel. It
		// falls back to index 0 when none qualifies.
		for (int i = 0; i < DataContainer<Data.Root>.Data.currentTheme.levels.Length; i++)
		{
			if (DataContainer<Data.Root>.Data.currentTheme.levels[i].Opened && DataContainer<Data.Root>.Data.currentTheme.levels[i].GlobalIndex <= lastLevel)	// lastLevel은 임시조정
			{
				index = DataContainer<Data.Root>.Data.currentTheme.levels[i].Index;
			}
		}

		currentLevel = DataContainer<Data.Root>.Data.currentTheme.levels[index];

		PriveLio.Diagnostics.Debugger.Assert(currentLevel != null);
	}


	/// <summary>
	/// Plays the chest reward of the level being left when that level ends its episode and the
	/// reward is still pending; otherwise it goes straight to CoNextLevel. isMove is set before the
	/// 3.5-second wait so clicks are blocked during the chest animation.
	/// </summary>
	private IEnumerator CoRewardJewelBox(Data.Theme fromTheme, Data.Theme toTheme, Data.Level fromLevel, Data.Level toLevel, bool useSpline, string moveType)
	{
		PriveLio.Diagnostics.Debugger.Assert(fromTheme != null, "WorldSceneHandler.CoRewardJewelBox : fromTheme is null");
		PriveLio.Diagnostics.Debugger.Assert(toTheme != null, "WorldSceneHandler.CoRewardJewelBox : toTheme is null");
		PriveLio.Diagnostics.Debugger.Assert(fromLevel != null, "WorldSceneHandler.CoRewardJewelBox : fromLevel is null");
		PriveLio.Diagnostics.Debugger.Assert(toLevel != null, "WorldSceneHandler.CoRewardJewelBox : toLevel is null");

		Data.Episode fEpisode = DataContainer<Data.Root>.Data.GetEpisode(fromTheme, fromLevel);

		int lvIdx = fEpisode.levels.Count - 1;
		if (fEpisode.levels[lvIdx] == fromLevel)
		{
			if(!fEpisode.record.GainedReward && fromLevel.record.Cleared && fEpisode.rewardCoin > 0)
			{
				isMove = true;

				PriveLio.Diagnostics.Debugger.Assert(themeItems[fromTheme.Index].levelItems.Count - 1 >= fromLevel.Index, "fItem is null - themeIndex :" + fromTheme.Index + " levelItems.Count : " + themeItems[fromTheme.Index].levelItems.Count + " fromLevel.Index : " + fromLevel.Index + " openedLastLevel : " + GetOpenedLastLevel());
				LevelItem fItem = themeItems[fromTheme.Index].levelItems[fromLevel.Index];
				fItem.OpenJewelBox();
				yield return new WaitForSeconds(3.5f);

				Scene.QueuePopup("EpisodeClearPopup", fEpisode, (obj) =>
					{
						fItem.SetJewelBox(fEpisode);
						// The rating prompt is offered at most once while Director.ExposuredRate
						// stays false, only outside the first theme and only if the game is not
						// yet rated. The move continues after that prompt closes.
						if (fromTheme.Index > 0 && !Director.ExposuredRate && !DataContainer<Data.Root>.Data.gameData.record.Rated)
						{
							Director.ExposuredRate = true;
							Scene.QueuePopup("HavingFunPopup", null, (close) =>						
							{
								StartCoroutine(CoNextLevel(fromTheme, toTheme, fromLevel, toLevel, useSpline, moveType));
							});
						}
						else
						{
							StartCoroutine(CoNextLevel(fromTheme, toTheme, fromLevel, toLevel, useSpline, moveType));
						}
					}
				);
			}
			else
			{
				StartCoroutine(CoNextLevel(fromTheme, toTheme, fromLevel, toLevel, useSpline, moveType));
			}
		}
		else
		{
			StartCoroutine(CoNextLevel(fromTheme, toTheme, fromLevel, toLevel, useSpline, moveType));
		}
		yield return null;
	}

	/// <summary>
	/// Finds the last opened theme by scanning backwards, then the last opened level in it. It
	/// falls back to the first level of the first theme. It is used only to enrich the assertion
	/// messages.
	/// </summary>
	private int GetOpenedLastLevel()
	{
		Data.Theme[] themes = DataContainer<Data.Root>.Data.themes;
		Data.Theme openedLastTheme = themes[0];
		for (int i = themes.Length - 1; i >= 0; i--)
		{
			if (themes[i].record.IsOpened)
			{
				openedLastTheme = themes[i];
				break;
			}
		}
		Data.Level openedLastLevel = themes[0].levels[0];
		for (int i = openedLastTheme.levels.Length - 1; i >= 0; i--)
		{
			if (openedLastTheme.levels[i].Opened)
			{
				openedLastLevel = openedLastTheme.levels[i];
				break;
			}
		}
		return openedLastLevel.GlobalIndex;
	}

	/// <summary>
	/// Animates one step along the map. It replays the departed level's stars, moves the character
	/// along the theme spline or with a straight tween, plays an effect on the target, and
	/// refreshes its marker. It then releases isMove and may open the play-ready popup.
	/// </summary>
	private IEnumerator CoNextLevel(Data.Theme fromTheme, Data.Theme toTheme, Data.Level fromLevel, Data.Level toLevel, bool useSpline, string moveType)
	{
		isMove = true;
		
		PriveLio.Diagnostics.Debugger.Assert(fromLevel != null);
		PriveLio.Diagnostics.Debugger.Assert(toLevel != null);
		PriveLio.Diagnostics.Debugger.Assert(fromLevel.record.Cleared);
		PriveLio.Diagnostics.Debugger.Assert(toLevel.Opened);
		PriveLio.Diagnostics.Debugger.Assert(themeItems.Count - 1 >= fromTheme.Index, "fTheme is null - themeItems.Count : " + themeItems.Count + " fromTheme.Index : " + fromTheme.Index + " openedLastLevel : " + GetOpenedLastLevel());
		PriveLio.Diagnostics.Debugger.Assert(themeItems.Count - 1 >= toTheme.Index, "toTheme is null - themeItems.Count : " + themeItems.Count + " toTheme.Index : " + toTheme.Index + " openedLastLevel : " + GetOpenedLastLevel());
		ThemeItem fTheme = themeItems[fromTheme.Index];
		ThemeItem tTheme = themeItems[toTheme.Index];
		
		PriveLio.Diagnostics.Debugger.Assert(fTheme.levelItems.Count - 1 >= fromLevel.Index, "fItem is null - themeIndex :" + fromTheme.Index + " levelItems.Count : " + fTheme.levelItems.Count + " fromLevel.Index : " + fromLevel.Index + " openedLastLevel : " + GetOpenedLastLevel());
		PriveLio.Diagnostics.Debugger.Assert(tTheme.levelItems.Count - 1 >= toLevel.Index, "tItem is null - themeIndex :" + toTheme.Index + " levelItems.Count : " + tTheme.levelItems.Count + " toLevel.Index : " + toLevel.Index + " openedLastLevel : " + GetOpenedLastLevel());
		LevelItem fItem = fTheme.levelItems[fromLevel.Index];
		LevelItem tItem = tTheme.levelItems[toLevel.Index];
		if (this.seq != null)
		{
			this.seq.Kill();
		}
		// The character sits 0.2 units below each marker, both at the start and at the end of the
		// move.
		this.ME.transform.position = fItem.transform.position + new Vector3(0f, -0.2f, 0f);

		if (fromLevel.record.Cleared)
		{
			fItem.sign.gameObject.SetActive(false);
			fItem.emptyStars.SetActive(true);
			fItem.stars[0].gameObject.SetActive(false);
			fItem.stars[1].gameObject.SetActive(false);
			fItem.stars[2].gameObject.SetActive(false);
		}
		else
		{
			fItem.emptyStars.SetActive(false);
		}

		// Stars up to the grade fade in 0.3 seconds apart. For example, grade 2 shows stars 0 and
		// 1, and star 2 stays hidden.
		for (int i = 0; i < fItem.stars.Length; i++)
		{
			if (i < fromLevel.record.Grade)
			{
				fItem.stars[i].spriteName = "score_star_01";
				yield return new WaitForSeconds(0.3f);
				fItem.stars[i].gameObject.PopupFadeIn(0.3f);
			}
		}
		yield return new WaitForSeconds(0.3f);

		if (fromTheme != toTheme)
		{
			// When the move crosses into another theme, the scroll is moved first so the straight
			// tween stays in view.
			float meVal = Mathf.Abs(this.ME.transform.localPosition.y - 3f);
			this.scroll.Value = meVal / (this.scroll.ContentLength - this.scroll.VisibleAreaLength);
		}

		if (useSpline)
		{
			float dur = 0.5f;
			float time = 0f;
			float tVal = 0f;
			float tDelta = (tItem.splinePos - fItem.splinePos);
			// Interpolates the spline distance linearly over 0.5 seconds. For example, going from
			// 0.25 to 0.30, at time 0.25 it samples 0.275. The last frame can overshoot, so the
			// position is snapped to the target afterwards.
			while (time < dur)
			{
				time += Time.deltaTime;
				tVal = fItem.splinePos + tDelta * time / dur;
				Vector3 pos = fTheme.path.GetPointByDistance(tVal);
				this.ME.transform.position = pos;
				yield return null;
			}
			ME.transform.position = tItem.transform.position + new Vector3(0f, -0.2f, 0f);
		}
		else
		{
			HOTween.To(ME.transform, 0.5f, new TweenParms().Prop("position", tItem.transform.position + new Vector3(0f, -0.2f, 0f)).Ease(EaseType.Linear));
		}

		yield return new WaitForSeconds(0.5f);

		ParticlePlayer pp = BMPool.GetItem<ParticlePlayer>("ConvertToSpecial_02", null);
		pp.transform.position = tItem.transform.position;
		pp.Play();
		BMSoundHelper.Play("change_block");
		yield return new WaitForSeconds(0.5f);

		tItem.UpdateItem(DataContainer<Data.Root>.Data.currentTheme, toLevel);
		yield return new WaitForSeconds(0.5f);
		// isMove must be cleared before OnClickLevel below, because that method returns
		// immediately while the flag is set.
		isMove = false;

		bool showQuestPopup = ShowQuestPopup();

		// The ready popup for the new level opens only for READY moves, and only when no quest
		// popup was queued.
		if(!showQuestPopup && moveType.Equals("READY"))
		{
			OnClickLevel(new object[] { tItem, DataContainer<Data.Root>.Data.currentTheme, toLevel });
		}

		yield return new WaitForSeconds(1f);

		CharacterBounce();
	}

	/// <summary>
	/// Returns early, without touching the scroll, once the lastepisode flag is 1. Otherwise it
	/// queues the popup from 970 cleared levels and recomputes the scroll length, which depends on
	/// that flag.
	/// </summary>
	void ShowLastEpisodePopup()
	{
		int lastepisode = 0;
		lastepisode = PlayerPrefs.GetInt("lastepisode", 0);
		if(lastepisode == 1)
		{
			return;
		}
		if (DataContainer<Data.Root>.Data.TotalClearedLevelCount >= 970 && lastepisode == 0)
		{
			Scene.QueuePopup("LastEpisodePopup");
		}
		SetScroll();
	}

	/// <summary>
	/// After a clear the popup appears once, at exactly cpPopupShowLevel cleared levels, and a
	/// stored flag blocks repeats. After quitting or failing it is queued on every entry beyond
	/// that count.
	/// </summary>
	void ShowCPPopup (string fromPopup)
	{
		if(string.IsNullOrEmpty(fromPopup))
		{
			return;
		}

		if(fromPopup.Equals("CLEARPOPUP"))
		{
			int didSeeCPPopup = PlayerPrefs.GetInt("didSeeCPPopup", 0);
			if(DataContainer<Data.Root>.Data.TotalClearedLevelCount == this.cpPopupShowLevel && didSeeCPPopup == 0)
			{
				PlayerPrefs.SetInt("didSeeCPPopup", 99);
				Scene.ShowPopup("Lollipop2Popup", "AUTO_POPUP", null);
			}
		}
		else if (fromPopup.Equals("PAUSE_QUIT") || fromPopup.Equals("FAILPOPUP"))
		{
			if(DataContainer<Data.Root>.Data.TotalClearedLevelCount > this.cpPopupShowLevel)
			{
				Scene.QueuePopup("Lollipop2Popup", "AUTO_POPUP");
			}
		}
	}

	/// <summary>
	/// 퀘스트 체크후 보여줄 팝업이 있을경우 true를 리턴
	/// </summary>
	/// <returns></returns>
	bool ShowQuestPopup()
	{
		// Weekend quests take precedence, and weekday quests are checked only when the weekend
		// quest is hidden. The method returns true when a new-quest or reward popup was queued.
		bool isShowPopup = false;

		if(QuestHelper.IsShowWeekendQuest())
		{
			if(QuestHelper.IsNewWeekendQuest())
			{
				isShowPopup = true;
				QuestHelper.ShownNewWeekendQuest();

				Scene.QueuePopup("WeekendQuestPopup", WEEKEND_QUEST_TYPE.UNIT);
			}
			else if (QuestHelper.HasReward())
			{
				isShowPopup = true;
				Scene.QueuePopup("WeekendQuestAlertPopup", WEEKEND_QUEST_ALERT_TYPE.QUEST_COMPLETE);

				// 알림 페이지는 항상 보여줌(UNIT이지만)
				if(QuestHelper.IsGetWeekendQuestAllReward() == false)
				{
					Scene.QueuePopup("WeekendQuestPopup", WEEKEND_QUEST_TYPE.UNIT);
				}
			}
		}
		else
		{
			if(QuestHelper.GetIsShowWeekdaysQuest())
			{
				if(QuestHelper.IsNewWeekdaysQuest())
				{
					isShowPopup = true;
					QuestHelper.ShownNewWeekdaysQuest();

					Dictionary<string, object> param = new Dictionary<string, object>();
					param.Add("type", WEEKDAYSQUESTPOPUP_TYPE.NOTIFICATION);

					// Only the PLAY result leaves for the weekday quest scene; any other result
					// just closes the popup.
					Scene.QueuePopup("WeekdaysQuestPopup", param,
						(object result) => {
							WEEKDAYSQUEST_RESULT gotoPage = (WEEKDAYSQUEST_RESULT)result;

							// CLOSE인 경우에는 팝업만 닫음
							if(gotoPage == WEEKDAYSQUEST_RESULT.PLAY)
							{
								Scene.ChangeUnityScene("WeekdaysQuestScene", "WeekdaysQuestScene", "NONE", "Loading");
							}
							});
				}
			}
		}

		return isShowPopup;
	}

	/// <summary>
	/// Skips when the current level has no built marker, for example a level past lastLevel. A
	/// cleared level has its stars hidden and then faded in one by one up to its grade; an
	/// uncleared level just hides the empty-star frame.
	/// </summary>
	IEnumerator CoAnimationStar()
	{
		Data.Theme _currentTheme = DataContainer<Data.Root>.Data.currentTheme;
		Data.Level _currentlevel = currentLevel;
		if (themeItems[_currentTheme.Index].levelItems.Count <= _currentlevel.Index)
		{
			yield break;
		}
		LevelItem item = themeItems[_currentTheme.Index].levelItems[_currentlevel.Index];
		if (_currentlevel.record.Cleared)
		{
			item.emptyStars.SetActive(true);
			item.stars[0].gameObject.SetActive(false);
			item.stars[1].gameObject.SetActive(false);
			item.stars[2].gameObject.SetActive(false);

			for (int i = 0; i < item.stars.Length; i++)
			{
				if (i < _currentlevel.record.Grade)
				{
					item.stars[i].spriteName = "score_star_01";
					yield return new WaitForSeconds(0.3f);
					item.stars[i].gameObject.PopupFadeIn(0.3f);
				}
			}
			yield return new WaitForSeconds(0.3f);
		}
		else
		{
			item.emptyStars.SetActive(false);
		}
	}

	/// <summary>
	/// The coroutines that were started by string name are stopped here. The tween is killed and
	/// isMove is reset so the next entry starts unblocked.
	/// </summary>
	public void OnLeaveScene()
	{
		isMove = false;
		if (this.seq != null)
		{
			this.seq.Kill();
		}
		this.StopCoroutine("CoScrollManager");
		this.StopCoroutine("CoAnimationStar");
		this.StopCoroutine("CoWeekendQuestTimer");
		this.StopCoroutine("CoWeekdaysQuestTimer");
		Scene.CloseOverlay("WorldOverlay");
	}

	/// <summary>
	/// Receives the marker, theme and level as an object array. It does nothing while the character
	/// is moving. It selects the theme and level before any popup opens.
	/// </summary>
	void OnClickLevel(object[] parm)
	{
		LevelItem item = (LevelItem)parm[0];
		Data.Theme theme = (Data.Theme)parm[1];
		Data.Level level = (Data.Level)parm[2];

		if (isMove)
		{
			return;
		}
		BMSoundHelper.Play("button_click");

		PriveLio.Diagnostics.Debugger.Assert(theme != null);
		PriveLio.Diagnostics.Debugger.Assert(level != null);
		DataContainer<Data.Root>.Data.currentTheme = theme;
		currentLevel = level;

		Data.Episode episode = DataContainer<Data.Root>.Data.GetEpisode(theme, level);
		// Only the first level of an episode is gated. Enough total stars open and save the
		// episode; otherwise an already opened episode plays, and a closed one offers a purchase
		// that refreshes the sign when it succeeds.
		if(episode.levels[0] == level)
		{
			if(DataContainer<Data.Root>.Data.TotalStarCount >= episode.requireStarCount)
			{
				episode.record.IsOpened = true;
				episode.SaveContext();
				ShowReadyPopup(level);
			}
			else
			{
				if(episode.record.IsOpened)
				{
					ShowReadyPopup(level);
				}
				else
				{
					Scene.QueuePopup("EpisodePurchasePopup", episode, (isOpen) => {
						bool b_isOpen = (bool)isOpen;
						if (b_isOpen)
						{
							item.SetEpisodeSign(episode);
						}
					});
				}
			}
		}
		else
		{
			ShowReadyPopup(level);
		}
		// This runs even when only the purchase popup was queued, so the sign reflects the star
		// check done above.
		UpdateEpisodeSign();
	}

	private void ShowReadyPopup(Data.Level level)
	{
		PriveLio.Diagnostics.Debugger.Assert(level != null, "WorldSceneHandler.ShowReadyPopup : level is null");

		Scene.QueuePopup("PlayReadyPopup", level, (param) =>
		{
			READY_RESULT res = (READY_RESULT)param;

			if(res == READY_RESULT.PLAY)
			{
				Scene.ChangeUnityScene("PlayScene", "PlayScene", level, "Loading");
			}
		});
	}

	/// <summary>
	/// Starts an endless loop: after 0.2 seconds the character drops 0.25 units over 0.3 seconds,
	/// then returns over 0.6 seconds. The return target is captured before the first tween moves
	/// the character.
	/// </summary>
	private void CharacterBounce()
	{
		if (this.seq != null)
		{
			this.seq.Kill();
		}
		Vector3 gotoposition = this.ME.transform.localPosition;
		this.seq = new Sequence(new SequenceParms().Loops(-1));
		this.seq.Insert(0.2f, HOTween.To(this.ME.transform, 0.3f, new TweenParms().Prop("localPosition", this.ME.transform.localPosition + new Vector3(0f, -0.25f, 0f)).Ease(EaseType.Linear)));
		this.seq.Append(HOTween.To(this.ME.transform, 0.6f, new TweenParms().Prop("localPosition", gotoposition).Ease(EaseType.Linear)));
		this.seq.Play();
	}

	/// <summary>
	/// Only themes in the current view window are refreshed; themes outside it have no built
	/// markers.
	/// </summary>
	private void SetJewelBox()
	{
		// Opened Jewelbox Recheck
		for (int i = Mathf.Max(this.viewThemeIndex - 1, 0), li = Mathf.Min(this.viewThemeIndex + 1, DataContainer<Data.Root>.Data.themes.Length - 1); i <= li; i++)
		{
			themeItems[i].SetJewelBox();
		}
	}

	/// <summary>
	/// Opens the current episode when the stars suffice. It refreshes the gate sign only when the
	/// current level starts its episode, and that level must already have a built marker.
	/// </summary>
	void UpdateEpisodeSign()
	{
		Data.Episode episode = DataContainer<Data.Root>.Data.GetEpisode(DataContainer<Data.Root>.Data.currentTheme, currentLevel);
		CheckUnlockedEpisode(episode);
		if (episode.levels[0] == currentLevel)
		{
			themeItems[DataContainer<Data.Root>.Data.currentTheme.Index].UpdateEpisodeSign(episode, currentLevel);
		}
		return;
	}

	private void OnEscape()
	{
		BMSoundHelper.Play("button_click");
		Scene.QueuePopup("QuitPopup");
	}

	/// <summary>
	/// Unlocking depends only on the total star count, and the result is saved at once.
	/// </summary>
	private void CheckUnlockedEpisode(Data.Episode episode)
	{
		PriveLio.Diagnostics.Debugger.Assert(episode != null, "WorldSceneHandler.CheckUnlockedEpisode : episode is null");

		if (episode.requireStarCount <= DataContainer<Data.Root>.Data.TotalStarCount)
		{
			episode.record.IsOpened = true;
			episode.SaveContext();
		}
	}

	/// <summary>
	/// No reward is offered until the second level of the second episode in the first theme is
	/// opened. A missing or unreadable stored date is replaced with today's date and counts as a
	/// chance. A readable date counts when it lies before the current time. This method writes the
	/// date only when it cannot parse one.
	/// </summary>
	private bool IsDailyRewardChance()
	{
		if (DataContainer<Data.Root>.Data.themes[0].episodes[1].levels[1].Opened == false)
			return false;

		System.DateTime dt = new System.DateTime();
		if (!System.DateTime.TryParse(PlayerPrefs.GetString("dailyRewardDate"), out dt))
		{
			PlayerPrefs.SetString("dailyRewardDate", System.DateTime.Today.ToString("yyyy/MM/dd"));
			PlayerPrefs.Save();
			return true;
		}
		return dt < System.DateTime.Now;
	}

	void OnClickLollipop2Boss (tk2dUIItem item)
	{
		BMSoundHelper.Play("button_click");
		Scene.ShowPopup("Lollipop2Popup", "BOSS_BTN", null);	
		DWATTHelper.logEvent("CpIcon", "C");
	}

	private void Update()
	{
	}

	/// <summary>
	///  player 위치에 따라 overlay의 player 버튼 활성/비활성, current theme 보여줄 지 체크하는 코루틴
	/// </summary>
	/// <returns></returns>
	IEnumerator CoScrollManager()
	{
		yield return new WaitForSeconds(0.1f);

		float meScrollValue;
		if (DataContainer<Data.Root>.Data.currentTheme.Index == 0 && currentLevel.Index >= 0 && currentLevel.Index < 5)
		{
			meScrollValue = 0f;
		}
		else
		{
			float val = Mathf.Abs(this.ME.transform.localPosition.y - 7f);
			meScrollValue = val / (this.scroll.ContentLength - this.scroll.VisibleAreaLength);
		}
		float prevScrollValue = meScrollValue;
		Scene.SendMessage<WorldOverlayHandler>("ShowME", false, SendMessageOptions.RequireReceiver);
		// At the capped last level, the scroll and the baseline are both forced to a fixed value
		// near the end.
		if (currentLevel.GlobalIndex == lastLevel)
		{
			this.scroll.Value = 0.9988922f;			// 마지막 레벨 임시
			prevScrollValue = 0.9988922f;
		}
		while (true)
		{
			yield return new WaitForSeconds(1f);
			float scrollValue = this.scroll.Value;
			if (prevScrollValue != scrollValue)
			{
				for (int i = 0, li = themeObjs.Length; i < li; i++)
				{
					if (themeObjs[i].IsViewTheme(this.scroll.contentContainer.transform.localPosition.y))
					{
						int prevViewThemeIndex = this.viewThemeIndex;
						this.viewThemeIndex = i;
						StartCoroutine(CoUpdateThemeItems(prevViewThemeIndex, false, "NONE", false));
						break;
					}
				}

				float valueGap = Mathf.Abs(meScrollValue - scrollValue);
				if (valueGap > 0.01f)
				{
					Scene.SendMessage<WorldOverlayHandler>("ShowME", true, SendMessageOptions.RequireReceiver);
				}
				else
				{
					Scene.SendMessage<WorldOverlayHandler>("ShowME", false, SendMessageOptions.RequireReceiver);
				}

				prevScrollValue = scrollValue;
			}
		}
	}

	private void ShowSalePopup()
	{
		Scene.SendMessage<WorldOverlayHandler>("Show60PerOffCoinsSale1Popup", null, SendMessageOptions.RequireReceiver);
		Scene.SendMessage<WorldOverlayHandler>("ShowWeekendSalePopup", null, SendMessageOptions.RequireReceiver);
		Scene.SendMessage<WorldOverlayHandler>("ShowSweetTasteBoxPopup", null, SendMessageOptions.RequireReceiver);
	}

	/// <summary>
	/// The UpdatePopupSaw value is written in both branches, so the notice appears at most once per
	/// Director.UPDATE_POPUP_VALUE. The callback always runs, either when the notice closes or
	/// immediately.
	/// </summary>
	private void ShowUpdatePopup(System.Action callback)
	{
		if(PriveLio.Profile.IsVersionChanged && PlayerPrefs.GetInt("UpdatePopupSaw", 0) < Director.UPDATE_POPUP_VALUE)
		{
			PlayerPrefs.SetInt("UpdatePopupSaw", Director.UPDATE_POPUP_VALUE);
			PlayerPrefs.Save();

			Scene.ShowPopup("NoticePopup", NOTICEPOPUP_TYPE.UPDATE, (result) =>
				{
					if (callback != null)
					{
						callback();
					}
				} );	
		}
		else
		{
			PlayerPrefs.SetInt("UpdatePopupSaw", Director.UPDATE_POPUP_VALUE);
			PlayerPrefs.Save();

			if (callback != null)
			{
				callback();
			}
		}
	}
	private void ShowCalendarPopup()
	{
		if (IsDailyRewardChance())
		{
			// When the calendar popup closes, the overlay is told to refresh its reward time.
			Scene.QueuePopup("CalendarPopup", null, (close) => { Scene.SendMessage<WorldOverlayHandler>("SetRewardTime", null, SendMessageOptions.RequireReceiver); });
		}
	}

	/// <summary>
	/// Both timers are started by name so OnLeaveScene can stop them.
	/// </summary>
	private void StartQuestTimer()
	{
		this.StartCoroutine("CoWeekendQuestTimer");
		this.StartCoroutine("CoWeekdaysQuestTimer");
	}

	/// <summary>
	/// 전체 데이터를 가진 ThemeItem을 Viewport에 보여질 수 있게 초기화 및 관리
	/// </summary>
	class ThemeItem
	{
		/// <summary>
		/// Pairs one data theme with its scene root and spline. levelItems holds the pooled markers
		/// currently built, and the two dictionaries map every built level, and each episode's last
		/// level, to its marker.
		/// </summary>
		public Data.Theme theme;
		public WorldMapTheme root;
		public BezierSpline path;
		public List<LevelItem> levelItems = new List<LevelItem>();
		public Dictionary<Data.Level, LevelItem> episodeGateDic = new Dictionary<Data.Level, LevelItem>();
		public Dictionary<Data.Episode, LevelItem> jewelBoxDic = new Dictionary<Data.Episode, LevelItem>();

		/// <summary>
		/// Binds the scene objects and calls root.Init before the path and level positions are
		/// checked. Records are saved as episodes or the next theme are opened, so building the
		/// items changes the progress data.
		/// </summary>
		public void Setup(WorldMapTheme themeRoot, Data.Theme theme)
		{
			PriveLio.Diagnostics.Debugger.Assert(theme != null);
			PriveLio.Diagnostics.Debugger.Assert(themeRoot != null);
			this.theme = theme;
			this.root = themeRoot;
			this.path = themeRoot.path;
			this.root.Init();

			PriveLio.Diagnostics.Debugger.Assert(this.path != null);
			PriveLio.Diagnostics.Debugger.Assert(this.root.levelPositions.Length > 0);

			// 레벨의 스타 총합을 계산하여 Episode.openedCondition가 넘으면 Episode.record.IsOpened 값을 True로 변경
			int epLength = theme.episodes.Length;
			// Only j == 0 can pass the condition, so each episode is checked once against the
			// total star count.
			for (int i = 0; i < epLength; i++)
			{
				for (int j = 0; j < theme.episodes[i].levels.Count; j++)
				{
					if (j == 0 && theme.episodes[i].requireStarCount <= DataContainer<Data.Root>.Data.TotalStarCount)
					{
						theme.episodes[i].record.IsOpened = true;
						theme.episodes[i].SaveContext();
					}
				}
			}

			// 테마의 Episode[-1]의 마지막 레벨의 GlobalIndex가 lastlevel보다 크고, 다음 Episode의 Opened 조건을 충족한다면 다음 Theme를 여는 코드
			if (theme.Next != null && !theme.Next.record.IsOpened
				&& theme.episodes[epLength - 1].levels[theme.episodes[epLength - 1].levels.Count - 1].record.Cleared
				&& theme.Next.episodes[0].requireStarCount <= DataContainer<Data.Root>.Data.TotalStarCount)
			{
				// The next theme opens only when this theme's final level is cleared and the next
				// theme's first episode needs no more stars than the player has. An achievement is
				// reported when it opens.
				theme.Next.record.IsOpened = true;
				theme.Next.SaveContext();
				AchievementReporter.ReportProgressUnlockTheme(false, theme.Next.id);
			}
		}

		/// <summary>
		/// Rebuilds all markers from the pool. The old ones are released first so repeated calls
		/// never duplicate markers. Building stops at the first level past lastLevel, and isGap
		/// ends the outer loop as well.
		/// </summary>
		public void Update()
		{
			Abandon();

			int lvLength = this.theme.levels.Length;
			// Markers are spaced evenly along the spline. For example, 21 levels give a step of
			// 0.05, so the eleventh marker (cnt 10) sits at 0.5. cnt runs across all episodes, so
			// it also selects the level position.
			float levelRange = 1f / (lvLength - 1f);
			int cnt = 0;
			int epLength = theme.episodes.Length;
			this.jewelBoxDic.Clear();
			this.episodeGateDic.Clear();
			bool isGap = false;
			for (int i = 0; i < epLength; i++)
			{
				for (int j = 0; j < theme.episodes[i].levels.Count; j++)
				{
					if (theme.episodes[i].levels[j].GlobalIndex > WorldSceneHandler.lastLevel)
					{
						isGap = true;
						break;
					}

					LevelItem levelItem = BMPool.GetItem<LevelItem>("Level", root.transform);
					levelItem.splinePos = cnt * levelRange;
					levelItem.transform.localPosition = this.root.levelPositions[cnt];

					// Every built level is added here, not only episode gates. Both dictionaries
					// are cleared above, so Add never meets an existing key.
					this.episodeGateDic.Add(theme.episodes[i].levels[j], levelItem);
					levelItem.UpdateItem(theme, theme.episodes[i].levels[j]);
					if (j == 0)
					{
						levelItem.SetEpisodeGate(theme.episodes[i]);
						levelItem.sign.gameObject.SetActive(!theme.episodes[i].levels[j].Opened);
					}
					else
					{
						levelItem.sign.gameObject.SetActive(false);
					}

					if (j == theme.episodes[i].levels.Count - 1)
					{
						levelItem.SetJewelBox(theme.episodes[i]);
						this.jewelBoxDic.Add(theme.episodes[i], levelItem);
					}
					else
					{
						levelItem.DeactiveJewelBox();
					}
					this.levelItems.Add(levelItem);

					cnt += 1;
				}

				if (isGap)
				{
					break;
				}
			}
		}

		/// <summary>
		/// jewelBoxDic의 현재의 우물 상태를 적용
		/// </summary>
		public void SetJewelBox()
		{
			foreach (Data.Episode episode in this.jewelBoxDic.Keys)
			{
				this.jewelBoxDic[episode].SetJewelBox(episode);
			}
		}

		public void UpdateEpisodeSign(Data.Episode episode, Data.Level currentLevel)
		{
			LevelItem lvItem = this.episodeGateDic[currentLevel];
			lvItem.SetEpisodeSign(episode);
		}

		/// <summary>
		/// Returns the markers to the pool and empties the list. The dictionaries are emptied only
		/// by Update, which rebuilds them.
		/// </summary>
		public void Abandon()
		{
			for (int i = 0, li = this.levelItems.Count; i < li; i++)
			{
				BMPool.Abandon(this.levelItems[i].gameObject);
			}
			this.levelItems.Clear();
		}
	}
}
