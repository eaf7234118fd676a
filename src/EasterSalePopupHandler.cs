/*
 * Sale popup that counts down to a fixed end time every frame and sells one shop item. Opening it
 * stores a seen timestamp in PlayerPrefs. Buying locks the scene and asks the store for the
 * purchase. On success it grants each reward to the wallet and turns off banner ads, and the popup
 * closes in either case.
 */
using UnityEngine;
using System;

public class EasterSalePopupHandler : MonoBehaviour, IPopupWnd
{
    public tk2dTextMesh timerText;

    private DateTime SaleEndTime
    {
        // Rebuilt on each read: the date is formatted with zeroed time fields and parsed back,
        // which gives midnight at the start of that day.
        get
        {
            DateTime saleEndTime = new DateTime(2018, 4, 10);
            string format = "yyyyMMddHHmmss";
            string dateString = saleEndTime.ToString("yyyyMMdd000000");

            return DateTime.ParseExact(dateString, format, null);
        }
    }
    
    private void Awake()
    {
        Director.InspectPublicField(this);
    }

    private void Update()
    {
        // After the end time the span is negative, so each part prints with a minus sign.
        System.TimeSpan time = SaleEndTime - DateTime.Now;
        // Days have no upper limit, so a span over 99 days prints three digits in the first field.
        this.timerText.text = string.Format("{0:D2}:{1:D2}:{2:D2}:{3:D2}", time.Days, time.Hours, time.Minutes, time.Seconds);
    }

    public void DoDataExchange()
    { }

    public void OnEnterPopup(object param)
    {
        BMSoundHelper.Play("popup");
        // The timestamp uses the same yyyyMMddHHmmss pattern that SaleEndTime parses with.
        PlayerPrefs.SetString("EasterSalePopupSawTime", DateTime.Now.ToString("yyyyMMddHHmmss"));
    }

    public void OnLeavePopup()
    { }

    // Button Click Methods
    void OnClickBuy()
    {
        BMSoundHelper.Play("button_click");

        var shopItem = PriveLio.Context.UncleBill.GetShopItemByID("eastersale");
        Scene.Lock("Loading...");
        
        // The scene stays locked until the store calls back, and the first thing the callback does
        // is unlock it.
        PriveLio.Store.UncleBill.AskForBuy(shopItem.GetPriceID(), shopItem.consumable, delegate (bool success)
        {
            Scene.Unlock();

            if (success)
            {
                for (int i = 0; i < shopItem.rewards.Length; i++)
                {
                    PriveLio.Wallet.Gain(shopItem.rewards[i].itemId, shopItem.rewards[i].count, "eastersale");
                }

                PriveLio.Wallet.Save();

                if (BannerAnchor.BannerActive)
                {
                    BannerAnchor.BannerActive = false;
                    PriveLio.Context.AdManager.Stop();
                }
            }

            // Closes whether or not the purchase succeeded.
            Scene.ClosePopup("EasterSalePopup");

        });
    }

    // Prototype Event Methods
    void OnEscape()
    {
        Scene.ClosePopup("EasterSalePopup");
    }

    void OnClickClose()
    {
        BMSoundHelper.Play("button_click");
        Scene.ClosePopup("EasterSalePopup");
    }
}
