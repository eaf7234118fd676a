/*
 * Confirms leaving the app: the close button and the escape key both close QuitPopup, while the
 * quit handler calls the native application quit. Its enter and leave hooks do nothing.
 */
using UnityEngine;

public class QuitPopupHandler : MonoBehaviour, IPopupWnd
{
    [SerializeField]
    private Camera cam;

    [SerializeField]
    private GameObject curtain;

    public void DoDataExchange()
    {
    }

    public void OnEnterPopup(object param)
    {
    }

    public void OnLeavePopup()
    {
    }

    void OnClickClose(tk2dUIItem item)
    {
        BMSoundHelper.Play("button_click");
        Scene.ClosePopup("QuitPopup");
    }

    void OnClickQuit()
    {
        BMSoundHelper.Play("button_click");
        PriveLio.NativeInterface.ApplicationQuit();
    }

    private void OnEscape()
    {
        Scene.ClosePopup("QuitPopup");
    }
}
