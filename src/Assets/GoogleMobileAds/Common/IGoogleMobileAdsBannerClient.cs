namespace GoogleMobileAds.Common
{
    // This is an internal interface not intended for public use.
    internal interface IGoogleMobileAdsBannerClient
    {
        /// <summary>
        /// Sets up one banner for an ad unit, size and screen edge.
        /// </summary>
        void CreateBannerView(
            string adUnitId,
            GoogleMobileAds.Api.AdSize adSize,
            GoogleMobileAds.Api.AdPosition position);

        void LoadAd(GoogleMobileAds.Api.AdRequest request);

        void ShowBannerView();

        void HideBannerView();

        void DestroyBannerView();
    }
}
