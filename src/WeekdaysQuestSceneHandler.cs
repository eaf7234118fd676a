/*
 * Runs the weekday quest map: level nodes placed along a spline, a character marker and a
 * countdown to the quest's end. On entry it loads each level's progress state from QuestHelper and
 * picks the current level. Depending on the move type passed in, it either places the marker on
 * that level or walks it along the path from the level last clicked. Clicking a node opens a ready
 * popup that launches the play scene with that QuestLevelItem, while a coroutine updates the timer
 * text once a second.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PriveLio.Diagnostics;
using Holoville.HOTween;
using Holoville.HOTween.Core.Easing;
using LitJson;
using UnityEngine;

using Data;
using DataBuilder;

public class WeekdaysQuestSceneHandler : MonoBehaviour, IGameScene, IHandlerBase {
    [SerializeField] private Camera cam;
    [SerializeField] private GameObject curtain;

    public GameObject ME;
    public BezierSpline path;
    public QuestLevelItem[] questLevelItems;
    public GameObject contents;
    
    public tk2dSprite tree;
    public tk2dTextMesh timer;
    
    /// <summary>
    /// Progress per quest level. The play scene writes 1 for the level to play next and 2 for a
    /// cleared level when a game is won.
    /// </summary>
    private Dictionary<Data.Level, int> weekdaysLevels;
    private QuestLevelItem currentLevel;
    /// <summary>
    /// Static, so it survives reloads of this scene. After a game, it names the node the walk
    /// starts from.
    /// </summary>
    private static int lastLevelIndex = 0;

    private Sequence seq;
    /// <summary>
    /// True while the marker walks; clicks on nodes are ignored during that time.
    /// </summary>
    private bool isMove;
    
    public void DoDataExchange () {
    }
    
    public void OnEnterScene (object param) {
        isMove = false;

        weekdaysLevels = QuestHelper.GetWeekdaysLevels();
        Debugger.Assert((weekdaysLevels.Count > 0), "WeekdaysQuestSceneHandler : weekdaysLevels is null");
        
        SetUI();
        SetLevel();
        
        var moveType = (string)param;
        MoveCharacter(moveType);

        // Stopping the coroutine first keeps only one timer running if the scene is entered again.
        StopCoroutine("CoWeekdaysQuestTimer");
        StartCoroutine("CoWeekdaysQuestTimer");
    }
    
    public void OnLeaveScene () {
        isMove = false;
        
        if (seq != null)
            seq.Kill();
        StopCoroutine("CoWeekdaysQuestTimer");
    }
    
    private void OnEscape () {
        BMSoundHelper.Play("button_click");
        
        var query = new Dictionary<string, object>();
        query.Add("moveType", "NONE");
        
        Scene.ChangeUnityScene("WorldScene", "WorldScene", query);
    }
    
    private void SetUI () {
        // Wider screens (aspect above 0.7, such as 3:4 at 0.75) get a smaller downward content
        // offset and a larger tree than taller ones such as 9:16 at 0.5625.
        if (cam.aspect > 0.7f) {
            contents.transform.localPosition = new Vector3(0, -0.5f, -1);
            tree.scale = new Vector3(1.85f, 1.85f, 1);
            tree.transform.localPosition = new Vector3(1, -1.4f, 1);
        } else {
            contents.transform.localPosition = new Vector3(0, -1.1f, -1);
            tree.scale = new Vector3(1.67f, 1.67f, 1);
            tree.transform.localPosition = new Vector3(0.9f, -1.23f, 1);
        }
    }

    private void SetLevel() {
        int i = 0;
        // Keys are paired with questLevelItems by their enumeration position. They are copied to a
        // list because writing an entry while enumerating the dictionary would invalidate the
        // enumerator. The first level is opened if its state is 0, and the last key in state 1
        // becomes currentLevel.
        foreach (Data.Level key in new List<Data.Level>(weekdaysLevels.Keys)) {
            if (i == 0 && weekdaysLevels[key] == 0) {
                QuestHelper.SaveWeekdaysQuestLevelInfo(0, 1);
                weekdaysLevels[key] = 1;
            }
            
            if (weekdaysLevels[key] == 1) {
                currentLevel = questLevelItems[i];
            }
            
            ++i;
        }
    }

    private void UpdateLevel() {
        int i = 0;
        foreach (Data.Level key in new List<Data.Level>(weekdaysLevels.Keys)) {
            questLevelItems[i].UpdateItem(key, i, weekdaysLevels[key]);
            
            ++i;
        }
    }

    public void OnClickLevel(int questLevelNum) {
        if (isMove)
            return;
        
        Debugger.Assert(true, "WorldSceneHandler.ShowReadyPopup : questLevelNum is null");
        lastLevelIndex = questLevelNum;
        QuestLevelItem questLevel = questLevelItems[questLevelNum];

        Scene.QueuePopup("WeekdaysQuestReadyPopup", questLevel, delegate (object result) {
            READY_RESULT code = (READY_RESULT)result;
            if (code == READY_RESULT.PLAY) {
                // The same QuestLevelItem is passed to the play scene, whose entry handler asserts
                // that it receives this type.
                Scene.ChangeUnityScene("PlayScene", "WeekdaysQuestPlayScene", questLevel, "Loading");
            }
        });
    }
    
    private void MoveCharacter (string moveType) {
        UpdateLevel();
        
        // When node 4 is cleared, the quest is done: the marker rests there, and the complete
        // popup returns to the world map whatever result it gives.
        if (weekdaysLevels[questLevelItems[4].level] == 2) {
            ME.transform.position = questLevelItems[4].transform.position + new Vector3(0, -0.2f, 0);
            CharacterBounce();

            var param = new Dictionary<string, object>();
            param.Add("type", WEEKDAYSQUESTPOPUP_TYPE.COMPLETE);
            Scene.ShowPopup("WeekdaysQuestPopup", param, delegate (object result) {
                var query = new Dictionary<string, object>();
                query.Add("moveType", "NONE");

                Scene.ChangeUnityScene("WorldScene", "WorldScene", query);
            });
        } else {
            if (moveType == "NONE") {
                ME.transform.position = currentLevel.transform.position + new Vector3(0, -0.2f, 0);
                CharacterBounce();
            } else {
                QuestLevelItem lastLevel = questLevelItems[lastLevelIndex];
                StartCoroutine(CoNextLevel(lastLevel, currentLevel, moveType));
            }
        }
    }
    
    private IEnumerator CoNextLevel(QuestLevelItem fromLevel, QuestLevelItem toLevel, string moveType) {
        // Walks the marker one node at a time between the two levels, with each hop taking about
        // half a second along the spline.
        isMove = true;

        Debugger.Assert(fromLevel != null);
        Debugger.Assert(toLevel != null);
        
        if (seq != null)
            seq.Kill();
        
        ME.transform.position = fromLevel.transform.position + new Vector3(0, -0.2f, 0);
        bool isUp = true;
        if (fromLevel.num > toLevel.num) {
            isUp = false;
        }
        
        while (fromLevel != toLevel) {
            QuestLevelItem tmpLevel;
            if (isUp) {
                tmpLevel = questLevelItems[fromLevel.num + 1];
            } else {
                tmpLevel = questLevelItems[fromLevel.num - 1];
            }
            
            var dur = 0.5f;
            var time = 0f;
            
            var tVal = 0f;
            var stepSize = 0.25f;
            
            // Node n sits at spline distance n * 0.25, so a hop from node 1 to node 2 moves tVal
            // from 0.25 to 0.5. The last frame can overshoot slightly because time passes dur; the
            // snap after the loop corrects this.
            var tDelta = tmpLevel.num * stepSize - fromLevel.num * stepSize;
            
            while (time < dur) {
                time += Time.deltaTime;
                tVal = fromLevel.num * stepSize + tDelta * time / dur;
                var pos = path.GetPointByDistance(tVal);
                ME.transform.position = pos;
                
                yield return null;
            }
            
            fromLevel = tmpLevel;
        }
        
        ME.transform.position = toLevel.transform.position + new Vector3(0, -0.2f, 0);
        
        // After arriving, the nodes refresh, then a particle and a sound play on the target, and
        // finally the target node is refreshed with the current level's state.
        UpdateLevel();
        
        yield return new WaitForSeconds(0.5f);
        ParticlePlayer pp = BMPool.GetItem<ParticlePlayer>("ConvertToSpecial_02");
        pp.transform.position = toLevel.transform.position;
        pp.Play();
        BMSoundHelper.Play("change_block");
        
        yield return new WaitForSeconds(0.5f);
        toLevel.UpdateItem(currentLevel.level, currentLevel.num, weekdaysLevels[currentLevel.level]);
        
        yield return new WaitForSeconds(0.5f);
        // Clicks are unlocked before the READY case so that OnClickLevel is not rejected by
        // isMove.
        isMove = false;
        
        if (moveType.Equals("READY")) {
            OnClickLevel(currentLevel.num);
        }
        
        yield return new WaitForSeconds(1);
        CharacterBounce();
    }
    
    private void CharacterBounce () {
        // Killing the old sequence stops two looping tweens from driving the same transform.
        if (seq != null)
            seq.Kill();
        
        Vector3 pos = ME.transform.localPosition;
        
        // Loops(-1) repeats forever. After a 0.2 s delay the marker drops 0.25 over 0.3 s, then
        // returns to its captured position over 0.6 s.
        var sequenceParams = new SequenceParms();
        sequenceParams.Loops(-1);
        
        seq = new Sequence(sequenceParams);
        seq.Insert(0.2f, HOTween.To(ME.transform, 0.3f, new TweenParms()
            .Prop("localPosition", ME.transform.localPosition + new Vector3(0, -0.25f, 0)).Ease(EaseType.Linear)
        ));
        
        seq.Append(HOTween.To(ME.transform, 0.6f, new TweenParms()
            .Prop("localPosition", pos).Ease(EaseType.Linear)
        ));
        
        seq.Play();
    }
    
    private IEnumerator CoWeekdaysQuestTimer () {
        var endDate = QuestHelper.GetWeekdaysEndDate();
        var remain = endDate - DateTime.Now;
        
        // Runs while any of days, hours, minutes or seconds is positive. The hours shown include
        // whole days; for example, 1 day and 3 hours shows as 27. Once the end date passes, or if
        // it already has, the text settles on 00:00:00.
        while (remain.Days > 0 || remain.Seconds > 0 || remain.Minutes > 0 || remain.Hours > 0) {
            remain = endDate - DateTime.Now;
            var hours = 24 * remain.Days + remain.Hours;
            
            timer.text = string.Format("{0:D2}:{1:D2}:{2:D2}", hours, remain.Minutes, remain.Seconds);
            timer.Commit();
            
            yield return new WaitForSeconds(1);
        }
        
        timer.text = string.Format("00:00:00");
        timer.Commit();
    }
}
