/*
 * Thin wrappers over the DevToDev Analytics calls, plus two custom events built from parameter
 * sets: the end-of-run progression report and screen views.
 */
using DevToDev;

/// <summary>
/// The game's analytics events, sent through DevToDev.
/// </summary>
public class AnalyticsManager : Singleton<AnalyticsManager>
{
    public enum CurrencyType
    {
        Coins,
        Manga
    }

    public enum SocialNetwork
    {
        Facebook,
        Twitter
    }

    public void CurrencyAdded(int amount, CurrencyType currency, AccrualType accrualType = AccrualType.Earned)
    {
        // The currency goes as its enum name, "Coins" or "Manga"; accrual defaults to Earned.
        Analytics.CurrencyAccrual(amount, currency.ToString(), accrualType);
    }

    public void CustomEvent(string eventName)
    {
        Analytics.CustomEvent(eventName);
    }

    public void CustomEventWithParams(string eventName, CustomEventParams eventParams)
    {
        Analytics.CustomEvent(eventName, eventParams);
    }

    /// <summary>
    /// Sends one EndProgression event: Completed and TimePassed go as strings, MapStyle as its enum
    /// name, and the other counts as numbers.
    /// </summary>
    public void EndProgressionEvent(MapStyle mapStyle, bool completed, int deaths, int spentManga, int videos, int livesUsed,
        long timePassed, int earnedManga, int earnedCoins)
    {
        var eventParams = new CustomEventParams();
        eventParams.AddParam("MapStyle", mapStyle.ToString());
        eventParams.AddParam("Completed", completed.ToString());
        eventParams.AddParam("Deaths", deaths);
        eventParams.AddParam("SpentManga", spentManga);
        eventParams.AddParam("Videos", videos);
        eventParams.AddParam("LivesUsed", livesUsed);
        eventParams.AddParam("TimePassed", timePassed.ToString());
        eventParams.AddParam("EarnedManga", earnedManga);
        eventParams.AddParam("EarnedCoins", earnedCoins);
        Analytics.CustomEvent("EndProgression", eventParams);
    }

    public void InAppPurchase(string productId, string productName, int amount, int price, string currency)
    {
        // Price and amount pass straight through; the currency is a code string from the caller.
        Analytics.InAppPurchase(productId, productName, amount, price, currency);
    }

    /// <summary>
    /// Each screen is one ScreenView event whose Screen parameter carries the given name, so all
    /// screens share one event name.
    /// </summary>
    public void LogScreen(string screenName)
    {
        var eventParams = new CustomEventParams();
        eventParams.AddParam("Screen", screenName);
        Analytics.CustomEvent("ScreenView", eventParams);
    }
}
