// Stand-in for the app store: answers unpaid. Used by IAPManager for the profile upgrade purchase.
// Only a test sets TestAnswerPaid, to see what a paid purchase leads to.
using System;
using UnityEngine;

public static class Store
{
    public static bool TestAnswerPaid;

    public static void Purchase(string productId, Action<bool> onDone)
    {
        Debug.Log("Store: purchase of " + productId + " answered " + (TestAnswerPaid ? "paid" : "unpaid"));
        if (onDone != null)
            onDone(TestAnswerPaid);
    }
}
