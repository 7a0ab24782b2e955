/*
 * Lists native ad formats; CustomTemplate is the sole value.
 */
namespace GoogleMobileAds.Api
{
    public enum NativeAdType
    {
        CustomTemplate
    }
}
