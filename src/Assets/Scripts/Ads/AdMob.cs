/*
 * Shows banner and interstitial ads through the Google Mobile Ads API, keeping one shared banner
 * and one shared interstitial in static fields. Every public method except HideBanner and
 * DisableAds first checks the save's isAdsOff flag through Main.Instance and returns at once when
 * it is set. RequestBanner must run before ShowBanner has anything to show. ShowInterstitial
 * starts a load when no ad is ready, so a first call often only loads and a later call shows.
 */
using GoogleMobileAds.Api;

namespace Assets.Scripts.Ads
{
    public class AdMob
    {            
        private static BannerView bannerView;
        private static InterstitialAd interstitial;

        /// <summary>
        /// Read on each access, so a change to Main.Instance.save applies to the next call;
        /// Main.Instance must exist before any method that checks isAdsOff.
        /// </summary>
        private static Domain.Save save
        {
            get
            {
                return Main.Instance.save;
            }
        }

        public static void RequestBanner()
        {
            if (save.isAdsOff) return;

            string AdUnitId = "ca-app-pub-XXXXXXXXXXXXXXXX/BANNER_UNIT_ID";
            // Each call replaces the stored view with a new bottom-anchored smart banner and loads
            // it.
            bannerView = new BannerView(AdUnitId, AdSize.SmartBanner, AdPosition.Bottom);

            // Create an empty ad request.
            AdRequest request = new AdRequest.Builder().Build();
            // Load the banner with the request.
            bannerView.LoadAd(request);
        }

        public static void HideBanner()
        {
            if (bannerView == null) return;
            bannerView.Hide();
        }

        public static void ShowBanner()
        {
            if (save.isAdsOff) return;
            if (bannerView == null) return;

            bannerView.Show();
        }

        public static void RequestInterstitial()
        {
            if (save.isAdsOff) return;

            string AdUnitId = "ca-app-pub-XXXXXXXXXXXXXXXX/INTERSTITIAL_UNIT_ID";

            // A loaded ad is kept as it is, an existing unloaded ad is reloaded, and a new one is
            // created only when the field is null.
            if (interstitial != null && interstitial.IsLoaded()) return;

            if (interstitial != null && !interstitial.IsLoaded())
            {
                // Create an empty ad request.
                interstitial.LoadAd(new AdRequest.Builder().Build());
            }
            else
            {
                interstitial = new InterstitialAd(AdUnitId);

                // Create an empty ad request.
                AdRequest request = new AdRequest.Builder().Build();
                // Load the interstitial with the request.
                interstitial.LoadAd(request);
            }
        }

        public static void ShowInterstitial()
        {
            if (save.isAdsOff) return;

            // When no ad is ready, this call only starts a load and shows nothing; a later call
            // shows the ad once IsLoaded is true.
            if (interstitial == null) { RequestInterstitial(); return; }
            if (!interstitial.IsLoaded()) { RequestInterstitial(); return; }
            interstitial.Show();
        }

        /// <summary>
        /// Only hides the banner and leaves the interstitial and isAdsOff alone, so ShowBanner can
        /// show it again while isAdsOff stays false.
        /// </summary>
        public static void DisableAds()
        {
            if (bannerView != null)
                bannerView.Hide();
        }
    }
}
