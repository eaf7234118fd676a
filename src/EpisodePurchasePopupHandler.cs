/*
 * Shows how many more stars an episode needs. The Data.Episode passed on entry gives the
 * requirement, and the total star count from the root data is subtracted from it.
 */
using UnityEngine;
using PriveLio.Diagnostics;

public class EpisodePurchasePopupHandler : MonoBehaviour, IPopupWnd
{
    public tk2dTextMesh requireStarCountText;

    private Data.Episode episode;

    private void Awake()
    {
        Director.InspectPublicField(this);
    }

    public void DoDataExchange()
    { }

    public void OnEnterPopup(object param)
    {
        Debugger.Assert(param is Data.Episode, "EpisodePurchasePopupHandler.OnEnterPopup : Param is wrong.");
        episode = (Data.Episode)param;

        SetRequireStarCount();
    }

    public void OnLeavePopup()
    { }

    private void SetRequireStarCount()
    {
        Debugger.Assert(episode != null, "EpisodePurchasePopupHandler.SetRequireStarCount : Param is wrong.");

        var currentStarCount = DataContainer<Data.Root>.Data.TotalStarCount;
        // Example: 30 required and 22 owned shows 8. A player who already has enough sees zero or
        // a negative number.
        var requireStarCount = episode.requireStarCount - currentStarCount;

        requireStarCountText.text = requireStarCount.ToString();
        requireStarCountText.Commit();
    }
    
    // Prototype Event Methods
    void OnEscape()
    {
        // Escape is ignored while the scene is locked, but the close button has no such check.
        if (Scene.IsLocked) return;

        // Both close paths pass false as the close value.
        Scene.ClosePopup("EpisodePurchasePopup", false);
    }

    // Button Click Methods
    void OnClickClose(tk2dUIItem item)
    {
        BMSoundHelper.Play("button_click");
        Scene.ClosePopup("EpisodePurchasePopup", false);
    }
}
