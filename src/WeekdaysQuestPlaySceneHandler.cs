/*
 * Drives one weekday quest level during play. On entry it resets the shared game manager with the
 * chosen QuestLevelItem and shows a mission ribbon, and the game starts only when that ribbon
 * closes. Game events arrive through JMFRelay handlers that are subscribed on entry and removed on
 * leave, and each one leads into a chain of popups whose callbacks choose the next step. A win
 * records progress through QuestHelper and shows the clear popup, a loss goes through continue
 * offers to the fail popup, and quitting goes through the pause popup. Every path that ends the
 * level returns to WeekdaysQuestScene with move type MOVE or READY.
 */
using Data;
using DataBuilder;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using PriveLio.Diagnostics;
using Holoville.HOTween;

public class WeekdaysQuestPlaySceneHandler : MonoBehaviour, IGameScene, IHandlerBase {
    public Camera cam;
    public GameObject gmObject;
    public GameObject topMask;
    public tk2dSprite background;
    
    private GameManager GM { get { return JMFUtils.GM; } }
    
    private GameObject shadowArea;
    
    private QuestLevelItem questLevel;
    
    /// <summary>
    /// Camera position captured in Awake. Repositioning starts from it on every call, so banner and
    /// board offsets never pile up across games.
    /// </summary>
    private Vector3 camOrgPos;
    
    /// <summary>
    /// Seconds left in a timer level, or moves left in a move level, at the moment the bonus phase
    /// starts. OnStartBonus clamps it at zero.
    /// </summary>
    private int remainTimeOrMove = 0;
    
    private bool didUseItem = false;
    
    private Dictionary<string, List<int>> usedSeedDict = new Dictionary<string, List<int>>();
    
    private int currentSeed;
    
    private void Awake() {
        Director.InspectPublicField(this);
        camOrgPos = cam.transform.localPosition;
    }
    
    public void DoDataExchange () {
    }
    
    public void OnEnterScene (object _param) {
        Debugger.Assert(_param is QuestLevelItem, "WeekdaysQuestPlaySceneHandler.OnEnterPopup : Param is wrong.");
        
        // The board object is moved under the mask's parent and given z -30, so it shares the
        // coordinate space of the mask placed below.
        gmObject.transform.parent = topMask.transform.parent;
        gmObject.transform.localPosition = new Vector3(0, 0, -30);
        
        shadowArea = gmObject.transform.Find("Bound").gameObject;
        
        questLevel = (QuestLevelItem)_param;
        
        Scene.ShowOverlay("PlayOverlay");
        
        // The relay events are reached through the type, so these subscriptions outlive the scene
        // unless OnLeaveScene removes them. Each entry must be paired with one leave, or the
        // handlers run twice.
        JMFRelay.OnGameOver += OnGameOver;
        JMFRelay.OnGameReady += OnGameReady;
        JMFRelay.OnStartBonus += OnStartBonus;
        
        // The board is reset before its cells are read below. The game itself starts only in the
        // ribbon popup's callback, so play waits until the ribbon is dismissed.
        ReadyGame();
        
        var ribbonInfo = new RibbonInfo();
        ribbonInfo.type = RIBBON_TYPE.MISSION;
        ribbonInfo.level = questLevel.level;
        Scene.ShowPopup("RibbonPopup", ribbonInfo, delegate (object param2) {
            StartGame();
        });
        
        // The shadow area is aligned with cell [0,0] at z -1, and the top mask is raised to 4.5
        // cell sizes. For example, with Size 0.8 the mask sits at y 3.6.
        var boardPos = JMFUtils.GM[0, 0].LocalPosition;
        boardPos.z = -1;
        shadowArea.transform.localPosition = boardPos;
        
        var maskPos = topMask.transform.localPosition;
        maskPos.y = JMFUtils.GM.Size * 4.5f;
        topMask.transform.localPosition = maskPos;
        
        // Play music starts only when BGM is enabled and the track isn't already playing, so a
        // running play track is not restarted.
        if (BMSoundHelper.EnableBGM && !BMSoundHelper.IsPlaying("play_bgm")) {
            BMSoundHelper.PlayBGM("play_bgm", 0, true);
        }
    }
    
    public void OnLeaveScene () {
        Scene.CloseOverlay("PlayOverlay");
        
        JMFRelay.OnGameOver -= OnGameOver;
        JMFRelay.OnGameReady -= OnGameReady;
        JMFRelay.OnStartBonus -= OnStartBonus;
        
        // Switches back to the intro music and clears the continue counter, so the next game
        // counts continues from zero.
        BMSoundHelper.StopBGM();
        if (BMSoundHelper.EnableBGM) {
            BMSoundHelper.PlayBGM("intro_bgm", 0, true);
        }
        JMFUtils.GM.CountinueCount = 0;
        
        if (Yeti.Current != null) {
            Yeti.Current.Recycle();
        }
    }
    
    /// <summary>
    /// Unity calls this when the app is paused. The guards in ShowPausePopup keep it from pausing
    /// outside active play.
    /// </summary>
    private void OnApplicationPause (bool isPause) {
        if (isPause) {
            ShowPausePopup();
        }
    }
    
    private void OnEscape () {
        ShowPausePopup();
    }
    
    private void ShowPausePopup () {
        // Pausing applies only during play and never stacks on top of another open popup.
        if (JMFUtils.GM.State != JMF_GAMESTATE.PLAY) {
            return;
        }
        
        if (Scene.IsPopupOpen()) {
            return;
        }
        
        JMFUtils.GM.Pause();
        // RESUME resumes the manager. Any other result goes through QuitGame, which can still
        // resume the game.
        Scene.ShowPopup("PausePopup", null, delegate(object param) {
            PAUSE_RESULT result = (PAUSE_RESULT)param;
            
            if (result == PAUSE_RESULT.RESUME) {
                JMFUtils.GM.Resume();
            } else {
                QuitGame();
            }
        });
    }
    
    private void QuitGame () {
        // The first level (num 0) quits at once. Later levels first show an alert popup: PLAY
        // resumes the paused game, and any other result ends it as a quest failure.
        if (questLevel.num == 0) {
            GM.EndGame(GAMEOVER_REASON.QUIT);
            
            QuestHelper.WeekdaysQuestFail();
            
            ChangeScene("WeekdaysQuestScene", "MOVE");
        } else {
            var param = new Dictionary<string, object>();
            param.Add("type", WEEKDAYSQUESTPOPUP_TYPE.ALERT);
            param.Add("levelNumber", questLevel.num);
            
            Scene.ShowPopup("WeekdaysQuestPopup", param, delegate (object resultType) {
                WEEKDAYSQUEST_RESULT result = (WEEKDAYSQUEST_RESULT)resultType;
                if (result == WEEKDAYSQUEST_RESULT.PLAY) {
                    JMFUtils.GM.Resume();
                } else {
                    GM.EndGame(GAMEOVER_REASON.QUIT);
                    
                    QuestHelper.WeekdaysQuestFail();
                    
                    ChangeScene("WeekdaysQuestScene", "MOVE");
                }
            });
        }
    }
    
    /// <summary>
    /// On a win, this level is saved as state 2, and for levels 0 to 3 the next level is opened
    /// with state 1. Finishing level 4 logs quest completion instead. The clear popup follows the
    /// ribbon. A loss starts the continue chain. The handler returns 0 in every case.
    /// </summary>
    private int OnGameOver (bool isWin, int grade, int score) {
        if (isWin) {
            QuestHelper.SaveWeekdaysQuestLevelInfo(questLevel.num, 2);
            if (questLevel.num < 4) {
                QuestHelper.SaveWeekdaysQuestLevelInfo(questLevel.num + 1, 1);
            } else {
                DWATTHelper.logEvent("WeekdaysQuest_Complete",
                                        QuestHelper.GetWeeks().ToString(),
                                        QuestHelper.GetWeekdaysQuestFailCount().ToString(),
                                        QuestHelper.GetDifficultyIndex().ToString(),
                                        QuestHelper.GetLevelIndices());
            }
            
            RibbonInfo ri = new RibbonInfo();
            ri.type = RIBBON_TYPE.COMPLETE;
            Scene.ShowPopup("RibbonPopup", ri, delegate(object param) {
                ShowClearPopup(3, grade, score);
            });
            
            BMSoundHelper.Play("coin2");
            
            JMFUtils.GM.CountinueCount = 0;
        } else {
            ShowContinuePopup(score, true);
        }
        
        return 0;
    }
    
    private void OnGameReady () {
        // The overlay gets a one-based stage number; for example, num 2 shows as 3.
        Scene.SendMessage<PlayOverlayHandler>("OnGameReady", questLevel.num + 1);
        didUseItem = false;
        
        Repositioning();
        
        // The start event is logged only for the first level and only while the quest has no
        // recorded failures, so retries are not counted as new starts.
        if (questLevel.num == 0 && QuestHelper.GetWeekdaysQuestFailCount() == 0) {
            DWATTHelper.logEvent("WeekdaysQuest_Start", QuestHelper.GetWeeks().ToString(), string.Empty);
        }
    }
    
    private void OnStartBonus () {
        // Leftover budget when the bonus starts. For example, givenTime 60 and PlayTime 45.7 give
        // 14 after the int cast, while allowedMoves 20 and Moves 23 clamp to 0.
        if (GM.CurrentLevel.isTimerGame)
            remainTimeOrMove = (int)Mathf.Max(0, GM.CurrentLevel.givenTime - GM.PlayTime);
        else
            remainTimeOrMove = Mathf.Max(0, GM.CurrentLevel.allowedMoves - GM.Moves);
    }
    
    private void OnEnableFrogJump (bool isEnable) {
        Scene.SendMessage<PlayOverlayHandler>("ShowBoardMask", isEnable);
    }
    
    private void ShowClearPopup (int prevGrade, int grade, int score) {
        var info = new ClearInfo();
        info.level = questLevel.level;
        info.levelNumber = questLevel.num + 1;
        info.fromScene = "WeekdaysQuestPlayScene";
        info.prevGrade = prevGrade;
        info.currGrade = grade;
        info.score = score;
        
        Scene.ShowPopup("ClearPopup", info, ClearCallback);
    }
    
    /// <summary>
    /// CLOSE returns to the map with MOVE, and NEXT_LEVEL and REPLAY both use READY. Any other
    /// result leaves the scene unchanged.
    /// </summary>
    private void ClearCallback (object param) {
        Debugger.Assert(param != null, "PlaySceneHandler.ClearCallback : param is null");
        CLEAR_RESULT code = (CLEAR_RESULT)param;
        
        switch (code) {
            case CLEAR_RESULT.CLOSE:
                ChangeScene("WeekdaysQuestScene", "MOVE");
                break;
            case CLEAR_RESULT.NEXT_LEVEL:
            case CLEAR_RESULT.REPLAY:
                ChangeScene("WeekdaysQuestScene", "READY");
                break;
        }
    }
    
    /// <summary>
    /// Continuing increments the manager's continue counter before ContinueGame runs, so the logged
    /// event carries the new count, for example Continue_1 on the first continue.
    /// </summary>
    private void ShowContinuePopup (int score, bool isFirstShowContinuePopup) {
        Scene.ShowPopup("ContinuePopup", questLevel.level, delegate(object param) {
            CONTINUE_RESULT result = (CONTINUE_RESULT)param;
            
            if (result == CONTINUE_RESULT.CONTINUE) {
                JMFUtils.GM.CountinueCount++;
                ContinueGame();
                Scene.SendMessage<PlayOverlayHandler>("UpdateItems");
            } else
                CloseContinuePopup(score, isFirstShowContinuePopup);
        });
    }
    /// <summary>
    /// Declining the first continue offer shows an alert whose PLAY option reopens the continue
    /// popup once more, with the flag cleared. Declining that second offer, or the alert, ends in
    /// the fail popup, so each game over offers at most two continue popups.
    /// </summary>
    private void CloseContinuePopup (int score, bool isFirstShowContinuePopup) {
        if (isFirstShowContinuePopup) {
            var param = new Dictionary<string, object>();
            param.Add("type", WEEKDAYSQUESTPOPUP_TYPE.ALERT);
            param.Add("levelNumber", questLevel.num);
            
            Scene.ShowPopup("WeekdaysQuestPopup", param, delegate (object resultType) {
                WEEKDAYSQUEST_RESULT result = (WEEKDAYSQUEST_RESULT)resultType;
                if (result == WEEKDAYSQUEST_RESULT.PLAY) {
                    ShowContinuePopup(score, false);
                } else {
                    ShowFailPopup();
                }
            });
        } else {
            ShowFailPopup();
        }
    }
    
    /// <summary>
    /// Records the quest failure and resets the continue count before the fail popup opens.
    /// OnCloseFailPopup then picks the move type for returning to the map.
    /// </summary>
    private void ShowFailPopup () {
        JMFUtils.GM.CountinueCount = 0;
        
        QuestHelper.WeekdaysQuestFail();
        
        Scene.ShowPopup("WeekdaysQuestFailPopup", questLevel, OnCloseFailPopup);
    }

    private void OnCloseFailPopup (object param) {
        Debugger.Assert(param is FAIL_RESULT, "PlaySceneHandler.PlayReadyCallback : Param is wrong.");

        FAIL_RESULT code = (FAIL_RESULT)param;
        // MOVE returns to the map with a walk; any other result returns with READY.
        if (code == FAIL_RESULT.MOVE) {
            ChangeScene("WeekdaysQuestScene", "MOVE");
        } else {
            ChangeScene("WeekdaysQuestScene", "READY");
        }
    }
    
    private void ReadyGame () {
        GM.Reset(questLevel.level, false);
    }
    
    private void StartGame () {
        Scene.SendMessage<PlayOverlayHandler>("ArrangeItemButtons");
        GM.StartGame();
    }
    
    private void ContinueGame () {
        // The stage label is one-based; for example, num 0 logs WeekdaysQuest_Stage_1.
        string stage = string.Format("WeekdaysQuest_Stage_{0}", questLevel.num + 1);
        DWATTHelper.logEvent("Use_Item", "Continue_" + JMFUtils.GM.CountinueCount, stage);
        GM.ContinueGame();
    }

    private void MarkOnUseItem (string itemName) {
        didUseItem = true;
        string stage = string.Format("WeekdaysQuest_Stage_{0}", questLevel.num + 1);
        DWATTHelper.logEvent("Use_Item", itemName, stage);
    }
    
    /// <summary>
    /// Centres the camera on the non-empty part of the 9x9 board. It starts from the original
    /// camera position and lowers it by half the banner height, in world units, when a banner is
    /// active. It then counts the fully empty lines from each edge, along both indices.
    /// </summary>
    private void Repositioning () {
        var camPos = camOrgPos;
        if (BannerAnchor.BannerActive) {
            var bannerHeight = AdManager.GetBannerHeightInPixel();
            var height = BMCommon.BMTool.ConvertPixelToWorldLength(cam, bannerHeight);
            camPos.y -= height * 0.5f;
        }
        cam.transform.localPosition = camPos;
        
        Scene.SendMessage<PlayOverlayHandler>("UpdateMaskPositionAndSize", -camPos.y);
        
        int topLineIndex = 0;
        int bottomLineIndex = 0;
        
        int bottomLineIndex2 = 0;
        int topLineIndex2 = 0;
        
        // topLineIndex stops at the first index i whose line holds a non-empty panel. If every
        // line is empty, it ends at 8.
        for (int i = 0; i < 9; i++) {
            bool isEmpty = true;
            for (int j = 0; j < 9; j++) {
                if (!(GM[i, j].PND is EmptyPanel)) {
                    isEmpty = false;
                    break;
                }
            }
            
            topLineIndex = i;
            if (!isEmpty) {
                break;
            }
        }
        
        // The same count from the far end, stored as 8 - i. The two column loops below repeat both
        // counts over the second index.
        for (int i = 8; i >= 0; i--) {
            bool isEmpty = true;
            for (int j = 0; j < 9; j++) {
                if (!(GM[i, j].PND is EmptyPanel)) {
                    isEmpty = false;
                    break;
                }
            }
            
            bottomLineIndex = 8 - i;
            if (!isEmpty) {
                break;
            }
        }
        
        for (int j = 8; j >= 0; j--) {
            bool isEmpty = true;
            for (int i = 0; i < 9; i++) {
                if (!(GM[i, j].PND is EmptyPanel)) {
                    isEmpty = false;
                    break;
                }
            }
            
            bottomLineIndex2 = 8 - j;
            if (!isEmpty) {
                break;
            }
        }
        
        for (int j = 0; j < 9; j++) {
            bool isEmpty = true;
            for (int i = 0; i < 9; i++) {
                if (!(GM[i, j].PND is EmptyPanel)) {
                    isEmpty = false;
                    break;
                }
            }
            
            topLineIndex2 = j;
            if (!isEmpty) {
                break;
            }
        }
        
        // Unequal empty margins shift the camera half a cell per line of difference. For example,
        // two empty lines at the low end and none at the high end give diff 2, an x shift of one
        // full Size. A fully empty board gives 8 - 8 = 0.
        int diff = topLineIndex - bottomLineIndex;
        int diff2 = topLineIndex2 - bottomLineIndex2;
        
        var camPos2 = cam.transform.localPosition;
        camPos2.x += diff * JMFUtils.GM.Size * 0.5f;
        camPos2.y += diff2 * JMFUtils.GM.Size * 0.5f;
        cam.transform.localPosition = camPos2;
    }
    
    private void ChangeScene (string scene, string moveType) {
        Scene.ChangeUnityScene(scene, scene, moveType, "Loading");
    }
}
