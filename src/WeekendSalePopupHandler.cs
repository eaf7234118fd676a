/*
 * Runs the weekend sale popup. Update shows a countdown to the sale end while IsWeekEnd is true.
 * The buy button purchases the "weekendsale" shop item, credits its rewards to the Wallet on
 * success and closes the popup either way. All times use the local DateTime.Now.
 */
using PriveLio;
using UnityEngine;

public class WeekendSalePopupHandler : MonoBehaviour, IPopupWnd, IHandlerBase
{
    public tk2dTextMesh timerText;

    /// <summary>
    /// True from Friday 18:00 through the end of Sunday, local time.
    /// </summary>
    public bool IsWeekEnd
    {
        get
        {
            // 토요일, 일요일 
            if (System.DateTime.Now.DayOfWeek == System.DayOfWeek.Saturday
                || System.DateTime.Now.DayOfWeek == System.DayOfWeek.Sunday)
                return true;

            // 금요일은 오후 6시 이후 주말 세일
            if (System.DateTime.Now.DayOfWeek == System.DayOfWeek.Friday)
            {
                if (System.DateTime.Now.Hour >= 18)
                    return true;
            }

            return false;
        }
    }

    private System.DateTime SaleEndTime
    {
        get
        {
            // 일요일, 토요일 23시59분59초 타이머 종료
            int plusDays = 1;

            if(System.DateTime.Now.DayOfWeek == System.DayOfWeek.Friday)
                plusDays = 3;

            if(System.DateTime.Now.DayOfWeek == System.DayOfWeek.Saturday)
                plusDays = 2;

            string format = "yyyyMMddHHmmss";
            // Formatting only the date and appending 000000 before parsing drops the time of day,
            // giving midnight.
            string currentTime = System.DateTime.Now.AddDays(plusDays).ToString("yyyyMMdd") + "000000";
            System.DateTime resumeTime = System.DateTime.ParseExact(currentTime,format,null);

            return resumeTime;
        }
    }

    void Awake()
    {
        Director.InspectPublicField(this);
    }

    void Update()
    {
        // Outside the weekend the timer text keeps its last value.
        if (IsWeekEnd)
        {
            System.TimeSpan timeSpan = SaleEndTime - System.DateTime.Now;
            timerText.text = string.Format("{0:D2}:{1:D2}:{2:D2}", timeSpan.Hours + timeSpan.Days * 24, timeSpan.Minutes, timeSpan.Seconds);
        }
    }

    public void DoDataExchange()
    {}

    public void OnEnterPopup(object param)
    {
        BMSoundHelper.Play("popup", false);
    }

    public void OnLeavePopup()
    {}

    void OnClickBuy()
    {
        BMSoundHelper.Play("button_click", false);

        ShopItem item = Context.UncleBill.GetShopItemByID("weekendsale");

        // Locks the scene while the store handles the purchase. The callback unlocks it first,
        // whatever the result.
        Scene.Lock("Loading...");
        Store.UncleBill.AskForBuy(item.GetPriceID(), item.consumable, (bool success) =>
        {
            Scene.Unlock();
            if (success)
            {
                // Credits each reward with the source "iap", then saves the wallet once after all
                // of them.
                for (int i = 0; i < item.rewards.Length; ++i)
                {
                    Wallet.Gain(item.rewards[i].itemId, item.rewards[i].count, "iap");
                }
                Wallet.Save();

                // A successful purchase also turns off an active banner and stops the ad manager.
                if(BannerAnchor.BannerActive)
                {
                    BannerAnchor.BannerActive = false;
                    Context.AdManager.Stop();
                }
            }

            // Runs whether or not the purchase succeeded.
            Scene.ClosePopup("WeekendSalePopup");
        });
    }

    /// <summary>
    /// Closes without the click sound that the close button plays.
    /// </summary>
    void OnEscape()
    {
        Scene.ClosePopup("WeekendSalePopup");
    }

    void OnClickClose()
    {
        BMSoundHelper.Play("button_click", false);
        Scene.ClosePopup("WeekendSalePopup");
    }
}
