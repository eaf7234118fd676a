/*
 * Level-failure popup that titles itself with the failed level's global index from the FailInfo
 * passed on entry. It closes with a FAIL_RESULT that tells the opener whether to replay or leave.
 */
using UnityEngine;
using Holoville.HOTween;

public class FailPopupHandler : MonoBehaviour, IPopupWnd
{
    public Camera cam;
    public tk2dTextMesh title;

    private Sequence seq;

    private FailInfo info;

    private void Awake()
    {
        Director.InspectPublicField(this);
    }

    public void DoDataExchange()
    { }

    public void OnEnterPopup(object param)
    {
        this.info = (FailInfo)param;

        this.title.text = string.Format("Level {0}", info.level.GlobalIndex);
        this.title.Commit();

        BMSoundHelper.Play("gameover");
        BMSoundHelper.Play("popup");
    }

    public void OnLeavePopup()
    { }
    
    // Prototype Event Methods
    void OnEscape()
    {
        // Escape and the level button both close with CLOSE, and only the replay button returns
        // REPLAY.
        Scene.ClosePopup("FailPopup", FAIL_RESULT.CLOSE);
    }

    // Button Click Methods
    void OnClickLevel(tk2dUIItem item)
    {
        BMSoundHelper.Play("button_click");
        Scene.ClosePopup("FailPopup", FAIL_RESULT.CLOSE);
    }

    void OnClickReplay(tk2dUIItem item)
    {
        BMSoundHelper.Play("button_click");
        Scene.ClosePopup("FailPopup", FAIL_RESULT.REPLAY);
    }
}
