/*
 * Asks the player to rate the app. Input is ignored until OnDidEnterPopup sets isClosable, and
 * isClickButton lets only the first of escape, rate or no take effect. Rating records Rated in the
 * saved game data, opens the store, closes the popup and schedules ThankyouPopup one second later.
 */
using UnityEngine;

using Data;

public class RatePopupHandler : MonoBehaviour, IPopupWnd
{
    private bool isClickButton = false;
    private bool isClosable = false;

    private void Awake()
    {
        Director.InspectPublicField(this);
    }

    public void DoDataExchange()
    {
    }

    public void OnEnterPopup(object param)
    {
        this.isClickButton = false;
        this.isClosable = false;
        BMSoundHelper.Play("popup");
    }

    public void OnDidEnterPopup()
    {
        this.isClosable = true;
    }

    public void OnLeavePopup()
    {
    }

    void OnEscape()
    {
        if (!this.isClosable || this.isClickButton)
            return;

        this.isClickButton = true;

        Scene.ClosePopup("RatePopup");
    }

    void ShowThankyouPopup()
    {
        Scene.ShowPopup("ThankyouPopup");
    }

    void OnClickRate(tk2dUIItem item)
    {
        if (!this.isClosable || this.isClickButton)
            return;

        this.isClickButton = true;

		DataContainer<Root>.Data.gameData.record.Rated = true;
		DataContainer<Root>.Data.gameData.SaveContext ();

		PriveLio.Store.UncleBill.OpenStore (null, true);

        // Invoke finds the method by its name string, so ShowThankyouPopup must keep this exact
        // name.
        this.Invoke("ShowThankyouPopup", 1.0f);
        BMSoundHelper.Play("button_click");
        Scene.ClosePopup("RatePopup");
    }

    void OnClickNO(tk2dUIItem item)
    {
        if (!this.isClosable || this.isClickButton)
            return;

        this.isClickButton = true;

        BMSoundHelper.Play("button_click");
        Scene.ClosePopup("RatePopup");
    }
}
