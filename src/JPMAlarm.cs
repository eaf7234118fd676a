/*
 * Schedules the game's daily-reward and sale notifications through Alarm, each under a fixed id
 * that is unregistered before being scheduled again. Messages are picked at random from fixed
 * lists. The HasReceiveDaily and HasReceiveSale flags live in PlayerPrefs, default to true, and
 * are not read by this class itself.
 */
using PriveLio;
using DorvoTec;
using System;
using UnityEngine;
using UnityEngine.iOS;

public static class JPMAlarm
{
    private static int[] SALE_HOURS = { 20 };
    /// <summary>
    /// The first message formats 0.67 with the 0% pattern, which gives "67%".
    /// </summary>
    private static string[] SALE_MESSAGES = {
        string.Format("Hurry! Don't Miss Out on {0:0%} Off for a hour.", 0.67f),
        "Check out our SALE before it's gone! Play now!",
        "LIMITED TIME OFFER! Hurry up to get a chance for saving your money!",
        "Play now! Check out our SALE before it's over!",
        "Hurry up to get more coins! Check out our SALE!"
    };

    private static string[] DAILY_MESSAGES = {
        "⏰It's a delicious time to get daily reward stamp❗",
        "✨Play and get your daily reward stamp!✨",
        "Log in now for sweet daily reward stamp!"
    };

    public static bool HasReceiveDaily
    {
        get { return PlayerPrefs.GetInt("ReceiveDaily", 1) == 1; }
        set { PlayerPrefs.SetInt("ReceiveDaily", value ? 1 : 0); PlayerPrefs.Save(); }
    }
    public static bool HasReceiveSale
    {
        get { return PlayerPrefs.GetInt("ReceiveSale", 1) == 1; }
        set { PlayerPrefs.SetInt("ReceiveSale", value ? 1 : 0); PlayerPrefs.Save(); }
    }

    public static void RegisterDaily()
    {
        UnregisterDaily();

        // Defaults to 19:00 tomorrow; a saved dailyRewardDate still in the future moves it to
        // 19:00 on that date, for example a saved date two days ahead at 08:00 gives 19:00 that
        // day.
        var target = DateTime.Today.AddDays(1).AddHours(19);
        DateTime rewardDate;
        if (DateTime.TryParse(PlayerPrefs.GetString("dailyRewardDate"), out rewardDate) && rewardDate > DateTime.Now)
            target = rewardDate.Date.AddHours(19);

        var title = "LOLLIPOP MATCH3";
        var message = DAILY_MESSAGES[UnityEngine.Random.Range(0, DAILY_MESSAGES.Length)];

        Alarm.Register("DailyAlarm", title, message, target, false);
    }
    public static void UnregisterDaily()
    {
        Alarm.Unregister("DailyAlarm");
    }
    public static void RegisterSale()
    {
        var title = "LOLLIPOP MATCH3";

        // One random start index is advanced per slot and wrapped with the modulo, so several sale
        // hours would get consecutive messages.
        var random = UnityEngine.Random.Range(0, SALE_MESSAGES.Length);
        for (int i = 0; i < SALE_HOURS.Length; i++)
        {
            Alarm.Unregister("SaleAlarm" + i);

            var time = DKTool.GetNextTime(SALE_HOURS[i]);

            Alarm.Register("SaleAlarm" + i, title, SALE_MESSAGES[random % SALE_MESSAGES.Length], time, false);
            random++;
        }
    }
    public static void UnregisterAll()
    {
        Alarm.AllUnregister();
    }
}
