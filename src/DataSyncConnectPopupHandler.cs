/*
 * Offers a connect button that runs DataSync.FBLogIn. A successful login leads to the save/load
 * choice, and a failed one leads to the CONNECTION panel of the confirm popup.
 */
using UnityEngine;

public class DataSyncConnectPopupHandler : MonoBehaviour, IPopupWnd
{
    public void DoDataExchange()
    { }

    public void OnEnterPopup(object param)
    { }

    public void OnLeavePopup()
    { }

    // Prototype Event Methods
    void OnEscape()
    {
        // Input is ignored while Scene reports a popup showing or closing, and the same guard
        // appears on each handler here.
        if (Scene.IsPopupShowing || Scene.IsPopupClosing) return;

        Scene.ClosePopup("DataSyncConnectPopup");
    }

    // Button Click Methods
    void OnClickClose()
    {
        if (Scene.IsPopupShowing || Scene.IsPopupClosing) return;

        Scene.ClosePopup("DataSyncConnectPopup");
    }

    void OnClickConncet()
    {
        if (Scene.IsPopupShowing || Scene.IsPopupClosing) return;

        BMSoundHelper.Play("button_click");

        // On success this popup closes before DataSyncSaveLoadPopup opens. On failure it stays
        // open and the confirm popup is shown over it.
        DataSync.FBLogIn((bool _isSuccess) => {
            if (_isSuccess) {
                Scene.ClosePopup("DataSyncConnectPopup");
                Scene.ShowPopup("DataSyncSaveLoadPopup");
            } else {
                Scene.ShowPopup("DataSyncConfirmPopup", DataSyncConfirmPopupHandler.TYPE.CONNECTION);
            }
        });
    }
}
