/*
 * Runs one level's game on the board reached through JMFUtils.GM, and drives each later step from
 * popup callbacks. Entering subscribes OnGameOver and OnGameReady to JMFRelay and readies the
 * game; leaving removes both, so each entry must be matched by a leave or the handlers would be
 * added twice. OnGameOver branches: a win saves the record, then shows the ribbon and then the
 * clear popup; a loss counts a straight fail, then shows the continue popup and then the fail
 * popup. Replay and restart call ReadyGame again within the scene; the other exits call GoToWorld.
 */
using System.Collections.Generic;
using PriveLio.Diagnostics;
using UnityEngine;

/// <summary>
/// The play screen for a level of the map ("PlayScene"); expects the Data.Level as the scene
/// parameter. A win writes the level's record and opens the clear popup; a loss offers a continue,
/// then the fail popup; Back or a pause opens the pause popup. Every exit returns to the map.
/// </summary>
public class PlaySceneHandler : MonoBehaviour, IGameScene, IHandlerBase
{
	public Camera cam;
	public GameObject gmObject;

	private GameManager GM { get { return JMFUtils.GM; } }

	private Data.Level level;

	void Awake()
	{
		Director.InspectPublicField(this);
	}

	public void DoDataExchange()
	{
	}

	public void OnEnterScene(object param)
	{
		Debugger.Assert(param is Data.Level, "PlaySceneHandler.OnEnterScene : Param is wrong.");
		level = (Data.Level)param;

		Scene.ShowOverlay("PlayOverlay");

		JMFRelay.OnGameOver += OnGameOver;
		JMFRelay.OnGameReady += OnGameReady;

		// The subscriptions come first, so events raised while the board is reset and started
		// reach this handler.
		ReadyGame();

		if (BMSoundHelper.EnableBGM && !BMSoundHelper.IsPlaying("play_bgm"))
			BMSoundHelper.PlayBGM("play_bgm", 0, true);
	}

	public void OnLeaveScene()
	{
		Scene.CloseOverlay("PlayOverlay");

		JMFRelay.OnGameOver -= OnGameOver;
		JMFRelay.OnGameReady -= OnGameReady;

		BMSoundHelper.StopBGM();
		if (BMSoundHelper.EnableBGM)
			BMSoundHelper.PlayBGM("intro_bgm", 0, true);
		// The continue count is cleared here as well as in ReadyGame, so the next level starts
		// from zero.
		GM.CountinueCount = 0;

		if (Yeti.Current != null)
			Yeti.Current.Recycle();
	}

	private void OnApplicationPause(bool isPause)
	{
		if (isPause)
			ShowPausePopup();
	}

	private void OnEscape()
	{
		ShowPausePopup();
	}

	/// <summary>The board is built, then the goals show on the ribbon, then play starts. A new
	/// game has used no continues, and the level is the one last played.</summary>
	private void ReadyGame()
	{
		GM.Reset(level, false);
		GM.CountinueCount = 0;
		DataContainer<Data.Root>.Data.gameData.record.RecentPlayedLevel = level.GlobalIndex;
		DataContainer<Data.Root>.Data.gameData.SaveContext();

		var ribbonInfo = new RibbonInfo();
		ribbonInfo.type = RIBBON_TYPE.MISSION;
		ribbonInfo.level = level;
		// The callback runs when the goal ribbon closes, so the item buttons are arranged and play
		// starts only after that.
		Scene.ShowPopup("RibbonPopup", ribbonInfo, delegate (object param) {
			Scene.SendMessage<PlayOverlayHandler>("ArrangeItemButtons");
			GM.StartGame();
		});
	}

	private void OnGameReady()
	{
		Scene.SendMessage<PlayOverlayHandler>("OnGameReady", level.GlobalIndex);
	}

	private void ShowPausePopup()
	{
		// Only a game in play pauses, and not under another popup.
		if (GM.State != JMF_GAMESTATE.PLAY || Scene.IsPopupOpen())
			return;

		GM.Pause();
		Scene.ShowPopup("PausePopup", null, delegate (object param) {
			switch ((PAUSE_RESULT)param)
			{
				case PAUSE_RESULT.RESUME:
					GM.Resume();
					break;
				case PAUSE_RESULT.RESTART:
					// The running game ends as a quit before ReadyGame rebuilds the same level in
					// this scene.
					GM.EndGame(GAMEOVER_REASON.QUIT);
					ReadyGame();
					break;
				// Any result other than RESUME or RESTART ends the game and returns to the map.
				default:
					GM.EndGame(GAMEOVER_REASON.QUIT);
					GoToWorld("NONE", "PAUSE_QUIT");
					break;
			}
		});
	}

	private int OnGameOver(bool isWin, int grade, int score)
	{
		if (isWin)
		{
			// The old grade is read before it is overwritten, so the clear popup can compare old
			// and new stars.
			int prevGrade = level.record.Grade;
			level.record.Cleared = true;
			// Grade and score keep the best: an old grade of 3 and a new grade of 2 stay at 3.
			level.record.Grade = Mathf.Max(prevGrade, grade);
			level.record.Score = Mathf.Max(level.record.Score, score);
			level.StraightFailCount = 0;
			level.SaveContext();

			var root = DataContainer<Data.Root>.Data;
			// The total is copied after this level is marked Cleared, so a first clear is already
			// counted.
			root.gameData.record.TotalClearedLevelCount = root.TotalClearedLevelCount;
			root.gameData.SaveContext();
			LeaderBoardReporter.ReportBestScore(false, score);

			var ri = new RibbonInfo();
			ri.type = RIBBON_TYPE.COMPLETE;
			ri.level = level;
			Scene.ShowPopup("RibbonPopup", ri, delegate (object param) {
				ShowClearPopup(prevGrade, grade, score);
			});
			BMSoundHelper.Play("coin2");
		}
		else
		{
			level.StraightFailCount++;
			level.SaveContext();
			ShowContinuePopup();
		}
		// The handler always returns 0, whether the game was won or lost.
		return 0;
	}

	private void ShowClearPopup(int prevGrade, int grade, int score)
	{
		var info = new ClearInfo();
		info.level = level;
		info.levelNumber = level.GlobalIndex;
		info.fromScene = "PlayScene";
		info.prevGrade = prevGrade;
		info.currGrade = grade;
		info.score = score;

		Scene.ShowPopup("ClearPopup", info, delegate (object param) {
			switch ((CLEAR_RESULT)param)
			{
				case CLEAR_RESULT.CLOSE:
					GoToWorld("MOVE", "CLEARPOPUP");
					break;
				case CLEAR_RESULT.NEXT_LEVEL:
					GoToWorld("READY", "CLEARPOPUP");
					break;
				case CLEAR_RESULT.REPLAY:
					ReadyGame();
					break;
			}
		});
	}

	private void ShowContinuePopup()
	{
		Scene.ShowPopup("ContinuePopup", level, delegate (object param) {
			if ((CONTINUE_RESULT)param == CONTINUE_RESULT.CONTINUE)
			{
				// The count goes up before logging, so the first continue is logged as
				// "Continue_1".
				GM.CountinueCount++;
				DWATTHelper.logEvent("Use_Item", "Continue_" + GM.CountinueCount, "Stage_" + level.GlobalIndex);
				GM.ContinueGame();
				Scene.SendMessage<PlayOverlayHandler>("UpdateItems");
			}
			else
			{
				ShowFailPopup();
			}
		});
	}

	private void ShowFailPopup()
	{
		var info = new FailInfo();
		info.level = level;
		Scene.ShowPopup("FailPopup", info, delegate (object param) {
			if ((FAIL_RESULT)param == FAIL_RESULT.REPLAY)
				ReadyGame();
			else
				GoToWorld("NONE", "FAILPOPUP");
		});
	}

	private void GoToWorld(string moveType, string fromPopup)
	{
		var param = new Dictionary<string, object>();
		param.Add("moveType", moveType);
		param.Add("currentLevel", level);
		param.Add("fromPopup", fromPopup);
		// The map scene gets the level, how to move on the map ("MOVE", "READY" or "NONE"), and
		// the popup it came from.
		Scene.ChangeUnityScene("WorldScene", "WorldScene", param, "Loading");
	}
}
