// Stand-in for the AppsFlyer attribution SDK (class AppsFlyer): each call prints one line
// "[appsflyer] name args"; the attribution service is not rebuilt.
using UnityEngine;

public class AppsFlyer
{
    public static void setAppsFlyerKey(string key)
    {
        Debug.Log("[appsflyer] setAppsFlyerKey " + key);
    }

    public static void setCollectIMEI(bool collect)
    {
        Debug.Log("[appsflyer] setCollectIMEI " + collect);
    }

    public static void setCollectAndroidID(bool collect)
    {
        Debug.Log("[appsflyer] setCollectAndroidID " + collect);
    }

    public static void setAppID(string appId)
    {
        Debug.Log("[appsflyer] setAppID " + appId);
    }

    public static void init(string key)
    {
        Debug.Log("[appsflyer] init " + key);
    }
}
