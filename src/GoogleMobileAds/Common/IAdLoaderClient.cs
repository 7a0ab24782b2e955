using System;
using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// AdLoaderClient interface.
    /// </summary>
    public interface IAdLoaderClient
    {
        // Occurs when the AdLoader fails to load an ad.
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        // Occurs when a Custom Native Template ad is loaded.
        event EventHandler<CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;

        // Loads an ad using the AdLoader.
        void LoadAd(AdRequest request);
    }
}
