// Stand-ins for services that are not rebuilt: Prime31 Google in-app billing, Google Mobile Ads
// and Google Analytics V3. Each call prints one line. Billing answers every purchase unpaid;
// only a test's own call to GoogleIABManager.purchaseSucceeded makes a purchase succeed.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
    public class GooglePurchase
    {
        public string productId;

        public GooglePurchase(Dictionary<string, object> dict) { productId = (string)dict["productId"]; }
    }

    public class GoogleSkuInfo
    {
        public string productId;
        public string price;
    }

    public static class GoogleIAB
    {
        public static void enableLogging(bool shouldEnable) { Debug.Log("GoogleIAB.enableLogging " + shouldEnable); }

        public static void init(string publicKey) { Debug.Log("GoogleIAB.init"); }

        public static void purchaseProduct(string sku) { Debug.Log("GoogleIAB.purchaseProduct " + sku + ": unpaid"); }
    }

    public static class GoogleIABManager
    {
        public static event Action<GooglePurchase> purchaseSucceededEvent;

        /// <summary>The billing's report of a purchase that succeeded; only tests call it.</summary>
        public static void purchaseSucceeded(GooglePurchase purchase)
        {
            Debug.Log("GoogleIABManager.purchaseSucceeded " + purchase.productId);
            if (purchaseSucceededEvent != null) purchaseSucceededEvent(purchase);
        }
    }
}

namespace GoogleMobileAds.Api
{
    public enum AdPosition { Top, Bottom }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class BannerView
    {
        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { Debug.Log("BannerView " + position); }

        public void LoadAd(AdRequest request) { Debug.Log("BannerView.LoadAd"); }

        public void Show() { Debug.Log("BannerView.Show"); }

        public void Hide() { Debug.Log("BannerView.Hide"); }
    }

    /// <summary>A blank ad: it is loaded as soon as it is asked for, and showing uses it up.</summary>
    public class InterstitialAd
    {
        private bool loaded;

        public InterstitialAd(string adUnitId) { Debug.Log("InterstitialAd"); }

        public void LoadAd(AdRequest request)
        {
            loaded = true;
            Debug.Log("InterstitialAd.LoadAd");
        }

        public bool IsLoaded() { return loaded; }

        public void Show()
        {
            loaded = false;
            Debug.Log("InterstitialAd.Show");
        }
    }
}

public class GoogleAnalyticsV3 : MonoBehaviour
{
    public void StartSession() { Debug.Log("GoogleAnalyticsV3.StartSession"); }

    public void StopSession() { Debug.Log("GoogleAnalyticsV3.StopSession"); }

    public void DispatchHits() { Debug.Log("GoogleAnalyticsV3.DispatchHits"); }

    public void Dispose() { Debug.Log("GoogleAnalyticsV3.Dispose"); }

    public void LogScreen(string title) { Debug.Log("GoogleAnalyticsV3.LogScreen " + title); }

    public void LogException(string exceptionDescription, bool isFatal) { Debug.Log("GoogleAnalyticsV3.LogException " + exceptionDescription.Split('\n')[0]); }
}
