// Stand-in for the mobile billing, ads and share plugin (UM_*, SA_Singleton). Billing connects and
// answers unpaid: a product counts as paid only after a test's own call to MarkPaidForTest. Ads,
// shares and the status bar print what would show.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UM_BillingConnectionResult
{
    public bool isSuccess;
}

public class UM_InAppProductTemplate
{
    public string id;
}

public class UM_PurchaseResult
{
    public bool isSuccess;
    public UM_InAppProductTemplate product;
}

public class UM_InAppPurchaseManager
{
    public static UM_InAppPurchaseManager Client { get; private set; } = new UM_InAppPurchaseManager();

    public event Action<UM_BillingConnectionResult> OnServiceConnected;
    public event Action<UM_PurchaseResult> OnPurchaseFinished;
    readonly HashSet<string> paid = new HashSet<string>();

    /// <summary>A new scene gets a new client.</summary>
    internal static void Reset()
    {
        Client = new UM_InAppPurchaseManager();
        UM_AdManager.isAdRemoved = false;
    }

    internal void MarkPaidForTest(string id) => paid.Add(id);

    public void Connect() => OnServiceConnected?.Invoke(new UM_BillingConnectionResult { isSuccess = true });

    public bool IsProductPurchased(string id) => paid.Contains(id);

    public void Purchase(string id)
    {
        Console.WriteLine("Billing: purchase " + id);
        OnPurchaseFinished?.Invoke(new UM_PurchaseResult { isSuccess = paid.Contains(id), product = new UM_InAppProductTemplate { id = id } });
    }
}

public static class UM_AdManager
{
    public static bool isAdRemoved;

    public static void Init() => Console.WriteLine("Ads: initialised");
    public static void LoadInterstitialAd() => Console.WriteLine("Ads: interstitial loaded");

    public static void ShowInterstitialAd()
    {
        if (!isAdRemoved) Console.WriteLine("Ads: interstitial shows");
    }
}

public static class UM_ShareUtility
{
    public static void ShareMedia(string caption, string message, Texture2D image = null) => Console.WriteLine("Share: " + caption + " | " + message);
}

public static class UM_ExampleStatusBar
{
    public static string text
    {
        set => Console.WriteLine("Status: " + value);
    }
}

/// <summary>The plugin's singleton is the game's own VT_Singleton.</summary>
public abstract class SA_Singleton<T> : VT_Singleton<T> where T : MonoBehaviour { }
