namespace GoogleMobileAds.Common
{
    // This is an internal interface not intended for public use.
    internal interface IGoogleMobileAdsInterstitialClient
    {
        void CreateInterstitialAd(string adUnitId);

        void LoadAd(GoogleMobileAds.Api.AdRequest request);

        /// <summary>
        /// Lets callers check that an ad is ready before calling ShowInterstitial.
        /// </summary>
        bool IsLoaded();

        void ShowInterstitial();

        void DestroyInterstitial();
    }
}
