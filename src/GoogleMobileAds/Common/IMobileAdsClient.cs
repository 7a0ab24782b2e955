namespace GoogleMobileAds.Common
{
    /// <summary>
    /// MobileAds client interface.
    /// </summary>
    public interface IMobileAdsClient
    {
        // Initializes the mobile ads client with an app ID.
        void Initialize(string appId);

        // Sets the audio volume in the app.
        void SetApplicationVolume(float volume);

        // Sets whether audio is muted.
        void SetApplicationMuted(bool muted);

        // Sets whether ad playback is paused when the app is backgrounded (iOS only).
        void SetiOSAppPauseOnBackground(bool pause);
    }
}
