namespace GoogleMobileAds.Common
{
    // This is an internal interface not intended for public use.
    internal interface IAdListener
    {
        // Summary:
        //     Called when an ad is received and loaded.
        void FireAdLoaded();

        // Summary:
        //     Called when an ad fails to be received.
        void FireAdFailedToLoad(string message);

        // Summary:
        //     Called when an ad is clicked.
        void FireAdOpened();

        // Summary:
        //     Called when an ad is in the process of leaving the application.
        void FireAdClosing();

        // Summary:
        //     Called when a user returns to the app after an ad click.
        void FireAdClosed();

        // Summary:
        //     Called when an ad leaves the application
        void FireAdLeftApplication();
    }
}
