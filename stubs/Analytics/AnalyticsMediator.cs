// Stand-in for the analytics mediator: events are logged.
using UnityEngine;

public static class AnalyticsMediator
{
    public static void FireEvent(string name) { Debug.Log("Analytics: " + name); }
    public static void FullyUpgradedCar(string car) { FireEvent("FullyUpgradedCar:" + car); }
    public static void CareerRaceCompleted(string mode, int skin, bool flipped, bool autoAccelerate) { FireEvent("CareerRaceCompleted:" + mode + ":" + skin + ":" + flipped + ":" + autoAccelerate); }
    public static void FirePurchaseEvent(string productId, string currency, string receipt, string signature, string price, string source, bool verify) { FireEvent("Purchase:" + productId + ":" + source); }
    public static void SetCurrencyCode(string code) { Debug.Log("Analytics: currency " + code); }
}
