using System.Collections.Generic;

namespace SelleDor.Unity
{
    public sealed class PropertyBuilder
    {
        // required
        private int appId;
        private string appKey;
        private string appSecret;

        // optional
        private bool? displaySdkVersion = null;
        private bool? requestTimeout = null;
        private bool? requireAgeVerification = null;
        private bool? enableCameraGalleryProfile = null;
        private bool? allowOldPolicy = null;
        private bool? shareUdid = null;
        private bool? useAnalytics = null;
        private Constants.TargetServer targetServer;
        private Constants.LogLevel logLevel;
        private bool? useRetryUnfinishedPurchaseOnLogin = null;
        private string extraSessionInfo;
        private string externalPlatformSessionId;
        private Constants.PlatformCode externalPlatformCode;
        private string externalAccessToken;
        private string externalNickname;
        private string externalProfileImgUrl;

        private bool? androidAllowVm = null;
        private string androidGcmSenderId;
        private Constants.Android.Market androidMarket;
        private string androidTstoreApplicationId;
        private string androidOnestoreApplicationId;
        private string androidOllehApplicationId;
        private string androidOzApplicationId;

        private Constants.Android.ScreenOrientation androidScreenOrientation;
        private Constants.Android.ScreenOrientation androidCsboardOrientation;
        private bool? androidUseImei = null;

        private Constants.iOS.PurchaseVersion iosPurchaseVersion;

        private Constants.iOS.SupportedScreenOrientation iosScreenOrientation;
        private Constants.iOS.SupportedScreenOrientation iosCsboardOrientation;

        private string wsaAppVersion;

        private PropertyBuilder()
        {
        }

        public PropertyBuilder(int appId, string appKey, string appSecret)
        {
            this.appId = appId;
            this.appKey = appKey;
            this.appSecret = appSecret;
        }

        public PropertyBuilder DisplaySdkVersion(bool displaySdkVersion)
        {
            this.displaySdkVersion = displaySdkVersion;
            return this;
        }

        public PropertyBuilder RequestTimeout(bool requestTimeout)
        {
            this.requestTimeout = requestTimeout;
            return this;
        }

        public PropertyBuilder RequireAgeVerification(bool requireAgeVerification)
        {
            this.requireAgeVerification = requireAgeVerification;
            return this;
        }

        public PropertyBuilder EnableCameraGalleryProfile(bool enableCameraGalleryProfile)
        {
            this.enableCameraGalleryProfile = enableCameraGalleryProfile;
            return this;
        }

        public PropertyBuilder AllowOldPolicy(bool allowOldPolicy)
        {
            this.allowOldPolicy = allowOldPolicy;
            return this;
        }

        public PropertyBuilder ShareUdid(bool shareUdid)
        {
            this.shareUdid = shareUdid;
            return this;
        }

        public PropertyBuilder UseAnalytics(bool useAnalytics)
        {
            this.useAnalytics = useAnalytics;
            return this;
        }

        public PropertyBuilder TargetServer(Constants.TargetServer targetServer)
        {
            this.targetServer = targetServer;
            return this;
        }

        public PropertyBuilder LogLevel(Constants.LogLevel logLevel)
        {
            this.logLevel = logLevel;
            return this;
        }

        public PropertyBuilder UseRetryUnfinishedPurchaseOnLogin(bool useRetryUnfinishedPurchaseOnLogin)
        {
            this.useRetryUnfinishedPurchaseOnLogin = useRetryUnfinishedPurchaseOnLogin;
            return this;
        }

        public PropertyBuilder ExtraSessionInfo(string extraSessionInfo)
        {
            this.extraSessionInfo = extraSessionInfo;
            return this;
        }

        public PropertyBuilder ExternalPlatformSessionId(string externalPlatformSessionId)
        {
            this.externalPlatformSessionId = externalPlatformSessionId;
            return this;
        }

        public PropertyBuilder ExternalPlatformCode(Constants.PlatformCode externalPlatformCode)
        {
            this.externalPlatformCode = externalPlatformCode;
            return this;
        }

        public PropertyBuilder ExternalAccessToken(string externalAccessToken)
        {
            this.externalAccessToken = externalAccessToken;
            return this;
        }

        public PropertyBuilder ExternalNickname(string externalNickname)
        {
            this.externalNickname = externalNickname;
            return this;
        }

        public PropertyBuilder ExternalProfileImgUrl(string externalProfileImgUrl)
        {
            this.externalProfileImgUrl = externalProfileImgUrl;
            return this;
        }

        public PropertyBuilder AndroidAllowVm(bool androidAllowVm)
        {
            this.androidAllowVm = androidAllowVm;
            return this;
        }

        public PropertyBuilder AndroidGcmSenderId(string androidGcmSenderId)
        {
            this.androidGcmSenderId = androidGcmSenderId;
            return this;
        }

        public PropertyBuilder AndroidMarket(Constants.Android.Market androidMarket)
        {
            this.androidMarket = androidMarket;
            return this;
        }

        public PropertyBuilder AndroidTstoreApplicationId(string androidTstoreApplicationId)
        {
            this.androidTstoreApplicationId = androidTstoreApplicationId;
            return this;
        }

        public PropertyBuilder AndroidOnestoreApplicationId(string androidOnestoreApplicationId)
        {
            this.androidOnestoreApplicationId = androidOnestoreApplicationId;
            return this;
        }

        public PropertyBuilder AndroidOllehApplicationId(string androidOllehApplicationId)
        {
            this.androidOllehApplicationId = androidOllehApplicationId;
            return this;
        }

        public PropertyBuilder AndroidOzApplicationId(string androidOzApplicationId)
        {
            this.androidOzApplicationId = androidOzApplicationId;
            return this;
        }

        public PropertyBuilder AndroidScreenOrientation(Constants.Android.ScreenOrientation orientation)
        {
            this.androidScreenOrientation = orientation;
            return this;
        }

        public PropertyBuilder AndroidCsboardOrientation(Constants.Android.ScreenOrientation orientation)
        {
            this.androidCsboardOrientation = orientation;
            return this;
        }

        public PropertyBuilder AndroidUseImei(bool androidUseImei)
        {
            this.androidUseImei = androidUseImei;
            return this;
        }

        public PropertyBuilder iOSPurchaseVersion(Constants.iOS.PurchaseVersion purchaseVersion)
        {
            this.iosPurchaseVersion = purchaseVersion;
            return this;
        }

        public PropertyBuilder iOSScreenOrientation(Constants.iOS.SupportedScreenOrientation orientation)
        {
            this.iosScreenOrientation = orientation;
            return this;
        }

        public PropertyBuilder iOSCsboardOrientation(Constants.iOS.SupportedScreenOrientation orientation)
        {
            this.iosCsboardOrientation = orientation;
            return this;
        }

        public PropertyBuilder WsaAppVersion(string wsaAppVersion)
        {
            this.wsaAppVersion = wsaAppVersion;
            return this;
        }

        private IDictionary<string, object> Build()
        {
            Dictionary<string, object> map = new Dictionary<string, object>();

            // required
            map.Add("app_id", this.appId);
            map.Add("app_key", this.appKey);
            map.Add("app_secret", this.appSecret);

            // optional
            if (displaySdkVersion != null)
            {
                map.Add("display_sdk_version", this.displaySdkVersion);
            }

            if (requestTimeout != null)
            {
                map.Add("request_timeout", this.requestTimeout);
            }

            if (requireAgeVerification != null)
            {
                map.Add("require_age_verification", this.requireAgeVerification);
            }

            if (enableCameraGalleryProfile != null)
            {
                map.Add("enable_camera_gallery_profile", this.enableCameraGalleryProfile);
            }

            if (allowOldPolicy != null)
            {
                map.Add("old_policy", this.allowOldPolicy);
            }

            if (shareUdid != null)
            {
                map.Add("share_udid", this.shareUdid);
            }

            if (useAnalytics != null)
            {
                map.Add("use_analytics", this.useAnalytics);
            }

            map.Add("target_server", (int)this.targetServer);
            map.Add("log_level", (int)this.logLevel);

            if (useRetryUnfinishedPurchaseOnLogin != null)
            {
                map.Add("use_retry_unfinished_purchase_onlogin", this.useRetryUnfinishedPurchaseOnLogin);
            }

            if (!string.IsNullOrEmpty(this.extraSessionInfo))
            {
                map.Add("extra_session_info", this.extraSessionInfo);
            }

            if (!string.IsNullOrEmpty(this.externalPlatformSessionId))
            {
                map.Add("external_platform_session_id", this.externalPlatformSessionId);
            }

            if (this.externalPlatformCode != Constants.PlatformCode.NONE)
            {
                map.Add("external_platform_code", (int)this.externalPlatformCode);
            }

            if (!string.IsNullOrEmpty(this.externalAccessToken))
            {
                map.Add("external_access_token", this.externalAccessToken);
            }

            if (!string.IsNullOrEmpty(this.externalNickname))
            {
                map.Add("external_nickname", this.externalNickname);
            }

            if (!string.IsNullOrEmpty(this.externalProfileImgUrl))
            {
                map.Add("external_profile_img_url", this.externalProfileImgUrl);
            }

#if UNITY_ANDROID
            if (this.androidAllowVm != null)
            {
                map.Add("allow_vm", this.androidAllowVm);
            }

            if (!string.IsNullOrEmpty(this.androidGcmSenderId))
            {
                map.Add("android_gcm_sender_id", this.androidGcmSenderId);
            }

            map.Add("android_target_market", (int)this.androidMarket);
            if (!string.IsNullOrEmpty(this.androidTstoreApplicationId))
            {
                map.Add("android_tstore_application_id", this.androidTstoreApplicationId);
            }

            if (!string.IsNullOrEmpty(this.androidOnestoreApplicationId))
            {
                map.Add("android_onestore_application_id", this.androidOnestoreApplicationId);
            }

            if (!string.IsNullOrEmpty(this.androidOllehApplicationId))
            {
                map.Add("android_olleh_application_id", this.androidOllehApplicationId);
            }

            if (!string.IsNullOrEmpty(this.androidOzApplicationId))
            {
                map.Add("android_oz_application_id", this.androidOzApplicationId);
            }

            map.Add("android_screen_orientation", (int)this.androidScreenOrientation);
            map.Add("android_csboard_orientation", (int)this.androidCsboardOrientation);
            if (this.androidUseImei != null)
            {
                map.Add("use_imei", this.androidUseImei);
            }
#elif UNITY_IOS
            map.Add("ios_version_purchase", (int)this.iosPurchaseVersion);
            map.Add("ios_screen_orientation", (int)this.iosScreenOrientation);
            map.Add("ios_csboard_orientation", (int)this.iosCsboardOrientation);
#elif UNITY_WSA
            map.Add("uwp_app_version", this.wsaAppVersion);
#endif

            return map;
        }

        public string ToJSON()
        {
            return JSON.ToJson(Build());
        }
    }
}
