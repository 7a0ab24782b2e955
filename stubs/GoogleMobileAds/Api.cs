// Stand-in for the Google Mobile Ads SDK types the scripts and the helper SDK name
// (GoogleMobileAds.Api: AdSize, AdRequest, event args; Vungle mediation extras). AdPosition, Gender
// and NativeAdType are the project's own, in src/GoogleMobileAds/Api.
using System;

namespace GoogleMobileAds.Api
{
    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize("SmartBanner");

        readonly string name;

        AdSize(string name)
        {
            this.name = name;
        }

        public override string ToString()
        {
            return name;
        }
    }

    public class AdRequest
    {
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
    }

    public class CustomNativeEventArgs : EventArgs
    {
    }
}

namespace GoogleMobileAds.Api.Mediation.Vungle
{
    public class VungleRewardedVideoMediationExtras
    {
        public void SetAllPlacements(string[] placements)
        {
        }
    }
}
