// Stands in for the App Store purchase plugin that the iOS build calls (IAPInterface); its native side answers
// the game by messages (ProvideContent, IOSPayFail). No store is here: every payment answers unpaid.
using System.Linq;
using UnityEngine;

public static class IAPInterface
{
    /// <summary>
    /// No payment can be made here: the store answers unpaid, by the message its native side sends the game.
    /// </summary>
    public static void BuyProduct(string productId)
    {
        Debug.Log("App Store BuyProduct " + productId + ": answers unpaid");
        foreach (var root in EngineHost.RootObjects.ToArray()) root.BroadcastMessage("IOSPayFail", productId, SendMessageOptions.DontRequireReceiver);
    }
}
