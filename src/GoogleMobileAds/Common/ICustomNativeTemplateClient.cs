using System.Collections.Generic;

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// ICustomNativeTemplateClient interface.
    /// </summary>
    public interface ICustomNativeTemplateClient
    {
        // Returns the native template ID.
        string GetTemplateId();

        // Returns the native ad image.
        byte[] GetImageByteArray(string key);

        // Returns the native ad assets.
        List<string> GetAvailableAssetNames();

        // Returns the native ad text.
        string GetText(string key);

        // Notifies the CustomNativeAd of impressions.
        void RecordImpression();

        // Performs click action.
        void PerformClick(string assetName);
    }
}
