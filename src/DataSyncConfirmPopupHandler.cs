/*
 * Shows one of two panels in a single popup, chosen by the TYPE value passed when it opens:
 * CONFIRM is opened by the sync screen's load button, and CONNECTION is opened after a failed
 * login in DataSyncConnectPopupHandler. OnEnterPopup stores the type and Setup switches the two
 * GameObjects. The buttons close the popup, and some pass "later" or "load" as the close value
 * that the opener's callback reads.
 */
using UnityEngine;

public class DataSyncConfirmPopupHandler : MonoBehaviour, IPopupWnd
{
    public enum TYPE
    {
        CONFIRM,
        CONNECTION
    }

    public GameObject confirm;
    public GameObject connection;

    private TYPE confirmType;

    public void DoDataExchange()
    { }

    public void OnEnterPopup(object param)
    {
        // The param must be a boxed TYPE, because a null or any other object makes this unboxing
        // cast throw.
        confirmType = (TYPE)param;

        Setup();
    }

    public void OnLeavePopup()
    { }

    // Prototype Event Methods
    void OnEscape()
    {
        Scene.ClosePopup("DataSyncConfirmPopup");
    }

    private void Setup()
    {
        // Each case turns one panel on and the other off, so after a reopen no panel is left over
        // from the previous type.
        switch (confirmType)
        {
            case TYPE.CONFIRM:
                {
                    connection.SetActive(false);
                    confirm.SetActive(true);
                    break;
                }
            case TYPE.CONNECTION:
                {
                    connection.SetActive(true);
                    confirm.SetActive(false);
                    break;
                }
        }
    }

    // Button Click Methods
    void OnClickClose()
    {
        BMSoundHelper.Play("button_click");
        Scene.ClosePopup("DataSyncConfirmPopup");
    }

    void OnClickLater()
    {
        BMSoundHelper.Play("button_click");
        // "later" makes the callback in DataSyncPopupHandler.OnClickLoad close the sync popup as
        // well.
        Scene.ClosePopup("DataSyncConfirmPopup", "later");
    }

    void OnClickLoad()
    {
        BMSoundHelper.Play("button_click");
        // "load" is the only value that makes DataSyncPopupHandler apply the downloaded save.
        Scene.ClosePopup("DataSyncConfirmPopup", "load");
    }
    
    void OnClickOK()
    {
        BMSoundHelper.Play("button_click");
        Scene.ClosePopup("DataSyncConfirmPopup");
    }
}
