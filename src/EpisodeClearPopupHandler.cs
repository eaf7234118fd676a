/*
 * Episode-clear reward popup that shows the reward amount and the player's coin total. On OK it
 * flies the reward label into the coin counter and then credits the coins. currentCoin is the
 * target total read from the wallet, and txCurrentCoin is the displayed value that UpdateCoin
 * moves toward it every frame. CoClosePopup waits until the display has caught up before closing.
 */
using UnityEngine;
using System.Collections;
using PriveLio.Diagnostics;
using Holoville.HOTween;

public class EpisodeClearPopupHandler : MonoBehaviour, IPopupWnd
{
    public tk2dTextMesh coin;
    public tk2dTextMesh rewardCoin;
    
    public GameObject claim;

    private tk2dTextWrap<int> txCurrentCoin;
    private int currentCoin;

    private Data.Episode episode;
    private Vector3 rewardCoinPos;

    private void Awake()
    {
        Director.InspectPublicField(this);

        // The start position is saved once so SetInfo can put the label back after an earlier
        // fly-in moved it.
        rewardCoinPos = rewardCoin.transform.localPosition;
        txCurrentCoin = new tk2dTextWrap<int>(coin, currentCoin);
        // Shows the coin count with group separators, for example 12345 as 12,345.
        txCurrentCoin.SetCustomConverter((val) => { return string.Format("{0:#,###0}", val); });
    }

    private void Update()
    {
        UpdateCoin();
    }

    public void DoDataExchange()
    { }

    public void OnEnterPopup(object param)
    {
        // A null param fails this assert.
        Debugger.Assert((Data.Episode)param != null, "EpisodeClearPopupHandler.OnEnterPopup : Param is wrong.");
        episode = (Data.Episode)param;

        SetInfo();

        claim.SetActive(true);

        BMSoundHelper.Play("popup");
    }

    public void OnLeavePopup()
    { }

    private void SetInfo()
    {
        rewardCoin.transform.localPosition = rewardCoinPos;
        rewardCoin.transform.localScale = Vector3.one;
        rewardCoin.color = Color.white;

        rewardCoin.gameObject.SetActive(true);

        rewardCoin.text = string.Format("+{0}", episode.rewardCoin);
        rewardCoin.Commit();

        // Target and display get the same count, so the counter starts still with no roll-up from
        // an earlier value.
        currentCoin = PriveLio.Wallet.GetItemCount("coin");
        txCurrentCoin.Value = PriveLio.Wallet.GetItemCount("coin");
    }

    private void SetCurrentCoin()
    {
        currentCoin = PriveLio.Wallet.GetItemCount("coin");
    }

    private void ShowEffectCoinPop()
    {
        // Coins are credited and the episode marked as rewarded only when the sequence completes,
        // not when OK is pressed.
        Sequence seq = new Sequence(new SequenceParms().OnComplete(() => {
            rewardCoin.gameObject.SetActive(false);

            BMSoundHelper.Play("coin2");

            PriveLio.Wallet.Gain("coin", episode.rewardCoin, "clear");
            PriveLio.Wallet.Save();
            // Refreshing currentCoin after the gain is what makes UpdateCoin start rolling the
            // counter up.
            SetCurrentCoin();
            episode.record.GainedReward = true;
            episode.SaveContext();
        }));

        // The flight target is the coin text's world position with z reduced by one.
        Vector3 coinPos = coin.transform.position;        
        coinPos.z -= 1;

        TweenParms parms = new TweenParms().Prop("localScale", Vector3.one*1.2f).Ease(EaseType.EaseOutQuad);
        // Timeline: from 0 to 0.3 s the label grows to 1.2x, then from 0.3 to 0.6 s it moves to
        // the coin while shrinking to 0.7x, with both tweens running together.
        seq.Insert(0, HOTween.To(rewardCoin.transform, 0.3f, parms));

        parms = new TweenParms().Prop("position", coinPos).Ease(EaseType.EaseInOutSine);        
        seq.Insert(0.3f, HOTween.To(rewardCoin.transform, 0.3f, parms));

        parms = new TweenParms().Prop("localScale", Vector3.one * 0.7f);
        seq.Insert(0.3f, HOTween.To(rewardCoin.transform, 0.3f, parms));

        seq.Play();
    }

    private void UpdateCoin()
    {
        if (txCurrentCoin.Value != currentCoin)
        {
            // Each step is a tenth of the gap, at least 1: going from 100 to 1100 the first step
            // is +100, and a gap of 5 gives 0.5, which becomes 1.
            float delta = (currentCoin - txCurrentCoin.Value) * 0.1f;
            if (Mathf.Abs(delta) < 1)
                delta = Mathf.Sign(delta);

            txCurrentCoin.Value += (int)delta;
        }
    }

    private void OnClickOK(tk2dUIItem item)
    {
        claim.SetActive(false);
        ShowEffectCoinPop();

        BMSoundHelper.Play("button_click");

        // The close coroutine runs alongside the tween sequence.
        StartCoroutine("CoClosePopup");
    }

    IEnumerator CoClosePopup()
    {
        yield return new WaitForSeconds(2.0f);

        // The 2 s wait covers the 0.6 s sequence that updates currentCoin, and this loop then
        // polls until the counter matches.
        while (txCurrentCoin.Value != currentCoin)
        {
            yield return new WaitForSeconds(0.2f);
        }

        yield return new WaitForSeconds(0.2f);

        Scene.ClosePopup("EpisodeClearPopup");
    }
}
