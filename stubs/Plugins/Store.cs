// Stand-in for the app store: answers unpaid. Used by IAPManager for the profile upgrade purchase.
using System;
using UnityEngine;

public static class Store
{
    public static void Purchase(string productId, Action<bool> onDone)
    {
        Debug.Log("Store: purchase of " + productId + " answered unpaid");
        if (onDone != null)
            onDone(false);
    }
}
