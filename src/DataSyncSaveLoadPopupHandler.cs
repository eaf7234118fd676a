/*
 * Lets the player choose cloud save or load. Each button closes this popup and opens DataSyncPopup
 * with the matching DataSyncPopupHandler.TYPE, which selects its panel.
 */
using UnityEngine;

public class DataSyncSaveLoadPopupHandler : MonoBehaviour, IPopupWnd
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
        // Escape closes without the click sound that the close button plays.
        Scene.ClosePopup("DataSyncSaveLoadPopup");
    }

    // Button Click Methods
    void OnClickClose()
    {
        BMSoundHelper.Play("button_click");
        Scene.ClosePopup("DataSyncSaveLoadPopup");
    }

    void OnClickSave()
    {
        BMSoundHelper.Play("button_click");

        Scene.ClosePopup("DataSyncSaveLoadPopup");
        Scene.ShowPopup("DataSyncPopup", DataSyncPopupHandler.TYPE.SAVE);
    }

    void OnClickLoad()
    {
        BMSoundHelper.Play("button_click");

        Scene.ClosePopup("DataSyncSaveLoadPopup");
        Scene.ShowPopup("DataSyncPopup", DataSyncPopupHandler.TYPE.LOAD);
    }
}
