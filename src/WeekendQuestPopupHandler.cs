/*
 * Runs the weekend quest popup. On entry it reads the quest type from the popup parameter,
 * initialises QuestHelper, fills in the collect target, the event name and either the individual
 * or the all-players panel, then starts a countdown to the weekend end date. OnLeavePopup stops
 * that countdown by name. Escape and the close button both play a click and close the popup.
 */
using PriveLio;
using System.Collections;
using UnityEngine;

public class WeekendQuestPopupHandler : MonoBehaviour, IPopupWnd, IHandlerBase
{
    public UnitQuest unitQuest;
    public AllQuest allQuest;
    public WeekendQuestItem collect;
    public tk2dTextMesh eventName;
    public tk2dTextMesh timer;
    public GameObject timerObj;
    public GameObject common;

    private WEEKEND_QUEST_TYPE type;

    public void OnEnterPopup(object parm)
    {
        // parm must be a boxed WEEKEND_QUEST_TYPE. Any other type throws an invalid cast here.
        type = (WEEKEND_QUEST_TYPE)parm;
        // Runs before SetUI and the timer, which both read through QuestHelper.
        QuestHelper.Init();
        SetUI();
        // Started by its string name so that StopCoroutine("CoTimer") in OnLeavePopup can stop it.
        StartCoroutine("CoTimer");
    }


    public void OnLeavePopup()
    {
        StopCoroutine("CoTimer");
    }

    public void DoDataExchange()
    {}

    private void SetUI()
    {
        Data.WeekendEvent eventData = QuestHelper.GetEvent();

        // collect
        collect.Reset(QuestHelper.GetSpriteName(eventData.collectBlocks[0].blockNumber,eventData.collectBlocks[0].color),
                       eventData.quests[QuestHelper.GetQuestNumber()].quantity,
                       "{0}",Vector3.one);

        // name
        eventName.text = eventData.name;
        // Applies the new text to the mesh right away.
        eventName.Commit();  

        // The two layouts differ only in positions, the scale of common, and which panel is
        // active. Any type other than INDIVIDUAL gets the all-quest layout.
        if(type == WEEKEND_QUEST_TYPE.INDIVIDUAL)
        {
            eventName.transform.localPosition = new Vector3(0f, 5f, -1f);
            timerObj.transform.localPosition = new Vector3(0f, -1.38f,-2f);
            common.transform.localPosition = new Vector3(0f,.66f, -1f);
            common.transform.localScale = new Vector3(1.1f,1.1f,1f);
            unitQuest.gameObject.SetActive(true);
            allQuest.gameObject.SetActive(false);

            unitQuest.Reset(eventData);
        }
        else
        {
            eventName.transform.localPosition = new Vector3(0f, 5.3f, -1f);
            timerObj.transform.localPosition = new Vector3(0f, 1f,-2f);
            common.transform.localPosition = new Vector3(0f,1.58f, -1f);
            common.transform.localScale = new Vector3(.9f,.9f,1f);
            unitQuest.gameObject.SetActive(false);
            allQuest.gameObject.SetActive(true);

            allQuest.Reset(eventData);
        }
    }

    IEnumerator CoTimer()
    {
        System.DateTime endDate  = QuestHelper.GetWeekendEndDate();
        System.TimeSpan remain = endDate - System.DateTime.Now;

        // Loops while any of days, hours, minutes or seconds is positive. If the end date has
        // already passed, the loop is skipped and the timer shows 00:00:00.
        while(remain.Days > 0 || remain.Seconds > 0 || remain.Minutes > 0 || remain.Hours > 0)
        {
            remain = endDate - System.DateTime.Now;
            // Days are folded into hours, so 1 day 3 h 5 min 9 s shows as "27:05:09".
            int hours = 24 * remain.Days + remain.Hours;
            timer.text = string.Format("{0:D2}:{1:D2}:{2:D2}",hours,remain.Minutes,remain.Seconds);
            timer.Commit();
            yield return new WaitForSeconds(1f);
        }

        timer.text = string.Format("00:00:00");
        timer.Commit();
    }
    
    void OnEscape()
    {
        BMSoundHelper.Play("button_click", false);
        Scene.ClosePopup("WeekendQuestPopup");        
    }

    void OnClickClose(tk2dUIItem item)
    {
        BMSoundHelper.Play("button_click", false);
        Scene.ClosePopup("WeekendQuestPopup");       
    }
}
