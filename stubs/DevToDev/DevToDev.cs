// Stand-in for the DevToDev analytics SDK (DevToDev): events are recorded in the log, nothing is sent.
using System.Collections.Generic;
using UnityEngine;

namespace DevToDev
{
    public enum AccrualType
    {
        Earned,
        Purchased
    }

    public class CustomEventParams
    {
        private readonly List<string> _params = new List<string>();

        public void AddParam(string key, string value) => _params.Add(key + "=" + value);

        public void AddParam(string key, int value) => _params.Add(key + "=" + value);

        public override string ToString() => string.Join(", ", _params);
    }

    public static class Analytics
    {
        public static void CustomEvent(string eventName, CustomEventParams eventParams = null) =>
            Record(eventName + (eventParams == null ? "" : " (" + eventParams + ")"));

        public static void CurrencyAccrual(int amount, string currencyName, AccrualType accrualType) =>
            Record("CurrencyAccrual " + amount + " " + currencyName + " " + accrualType);

        public static void InAppPurchase(string purchaseId, string purchaseType, int purchaseAmount, int purchasePrice, string purchaseCurrency) =>
            Record("InAppPurchase " + purchaseId + " " + purchaseType + " x" + purchaseAmount + " for " + purchasePrice + " " + purchaseCurrency);

        private static void Record(string line) => Debug.Log("DevToDev: " + line);
    }
}
