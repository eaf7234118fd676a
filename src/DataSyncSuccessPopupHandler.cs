/*
 * Confirms a finished cloud save or load by showing one of two panels, picked by the TYPE passed
 * on entry. For LOAD, the opener's close callback moves the game to WorldScene, so closing this
 * popup ends the load flow.
 */
using UnityEngine;

public class DataSyncSuccessPopupHandler : MonoBehaviour, IPopupWnd
{
    public enum TYPE
    {
        SAVE,
        LOAD
    }

    public GameObject successSave;
    public GameObject successLoad;

    private TYPE confirmType;

    public void DoDataExchange()
    { }

    public void OnEnterPopup(object param)
    {
        // A null or non-TYPE param makes this unboxing cast throw.
        confirmType = (TYPE)param;

        Setup();
    }

    public void OnLeavePopup()
    { }

    // Prototype Event Methods
    void OnEscape()
    {
        BMSoundHelper.Play("button_click");
        Scene.ClosePopup("DataSyncSuccessPopup");
    }

    private void Setup()
    {
        switch (confirmType)
        {
            case TYPE.SAVE:
                {
                    successSave.SetActive(true);
                    successLoad.SetActive(false);
                    break;
                }
            case TYPE.LOAD:
                {
                    successSave.SetActive(false);
                    successLoad.SetActive(true);
                    break;
                }
        }
    }

    // Button Click Methods
    void OnClickClose()
    {
        // Close and OK do nothing during a popup transition, but Escape has no such guard.
        if (Scene.IsPopupShowing || Scene.IsPopupClosing) return;

        Scene.ClosePopup("DataSyncSuccessPopup");
    }

    void OnClickOK()
    {
        if (Scene.IsPopupShowing || Scene.IsPopupClosing) return;

        BMSoundHelper.Play("button_click");
        Scene.ClosePopup("DataSyncSuccessPopup");
    }
}
