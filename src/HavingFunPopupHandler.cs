/*
 * Asks whether the player is having fun and, on one accepted tap, closes and queues either the
 * rate popup (yes) or the feedback popup (no). isClosable stays false until the enter transition
 * finishes. isClickButton latches after the first accepted input, so Escape and both buttons act
 * at most once per opening.
 */
using UnityEngine;

public class HavingFunPopupHandler : MonoBehaviour, IPopupWnd
{
    private bool isClickButton;
    private bool isClosable;
    
    private void Awake()
    {
        Director.InspectPublicField(this);
    }
    
    public void DoDataExchange()
    { }

    public void OnEnterPopup(object param)
    {
        // Both flags reset on each entry, so a reused instance accepts input again.
        this.isClickButton = false;
        this.isClosable = false;

        BMSoundHelper.Play("popup");
    }

    public void OnDidEnterPopup()
    {
        // Input is accepted only after this call, so taps during the enter transition are dropped.
        this.isClosable = true;
    }
    
    public void OnLeavePopup()
    { }
    
    // Prototype Event Methods
    void OnEscape()
    {
        if(!isClosable || isClickButton)
        {
            return;
        }

        // Escape also sets the latch, so a button tap after it is ignored.
        this.isClickButton = true;

        Scene.ClosePopup("HavingFunPopup");
    }

    // Button Click Methods
    void OnClickYes(tk2dUIItem item)
    {
        if(!isClosable || isClickButton)
        {
            return;
        }
        
        this.isClickButton = true;

        Scene.ClosePopup("HavingFunPopup");
        Scene.QueuePopup("RatePopup");
        
        BMSoundHelper.Play("button_click");
    }

    void OnClickNO(tk2dUIItem item)
    {
        if (!isClosable || isClickButton)
        {
            return;
        }

        this.isClickButton = true;

        Scene.ClosePopup("HavingFunPopup");
        Scene.QueuePopup("SendFeedbackPopup");

        BMSoundHelper.Play("button_click");
    }
}
