// Stand-in for the maker's helper SDK (TORREREN_Helper, formerly GOS_Helper): it stands in for the
// analytics, platform login, more-games, ads, Play Games and store services and the app config
// server. Each call prints "[helper] Name args"; the state the scripts read back is kept here.
// NetRequestUrl reads the URL's path under the folder named by env NEON_CONFIG_DIR when set,
// else makes a real HTTP GET.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using UnityEngine;

public class TORREREN_Helper : MonoBehaviour
{
    const string GuestIdKey = "TORREREN_Helper.GuestID";
    static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
    static TORREREN_Helper instance;

    public static TORREREN_Helper Instance
    {
        get
        {
            if (instance == null)
            {
                var go = new GameObject("TORREREN_Helper");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<TORREREN_Helper>();
            }
            return instance;
        }
    }

    // Test-only: unfinished purchases (Dictionary {pay_id, transaction_id}) that IAP_RetryPurchase
    // answers; nothing in the SDK adds to it.
    public List<object> UnfinishedPurchases = new List<object>();

    readonly List<string> achievements = new List<string>();
    readonly Dictionary<string, long> bestScores = new Dictionary<string, long>();
    Sprite userPic;

    public bool isLoginGPGS_AGC { get; private set; }
    public bool isLoadedMoreGame { get; private set; }
    public bool isShowMoreGame { get; private set; }
    public bool isVideoAdsAble { get; private set; }
    public bool isViewInterAdsAble { get; private set; }
    public bool isBannerLoaded { get; private set; }
    public string PP_GuestID => PlayerPrefs.GetString(GuestIdKey, "");

    static void Log(string name, params object[] args)
    {
        Debug.Log(args.Length == 0 ? "[helper] " + name : "[helper] " + name + " " + string.Join(" ", args));
    }

    public void InitHelper(Action done)
    {
        Log("InitHelper");
        done();
    }

    // Platform login
    public void PPPlug_Init(bool useGameCenter) => Log("PPPlug_Init", useGameCenter);
    public void PPPlug_LoginGuest() => Login("PPPlug_LoginGuest");
    public void PPPlugin_LoginGameCenter() => Login("PPPlugin_LoginGameCenter");
    public void PPPlugin_AgreePolicy() => Log("PPPlugin_AgreePolicy");
    public void Init_GPGS_AGC_WithoutNEON() => Login("Init_GPGS_AGC_WithoutNEON");

    void Login(string name)
    {
        if (PP_GuestID.Length == 0)
            PlayerPrefs.SetString(GuestIdKey, "G" + new System.Random().Next(0, 100000000).ToString("D8"));
        isLoginGPGS_AGC = true;
        Log(name, PP_GuestID);
    }

    public void GPGS_SignOut()
    {
        isLoginGPGS_AGC = false;
        Log("GPGS_SignOut");
    }

    // More games
    public void Init_MoreGame(float interval)
    {
        isLoadedMoreGame = true;
        Log("Init_MoreGame", interval);
    }

    public void ShowPopup_MoreGame()
    {
        isShowMoreGame = true;
        Log("ShowPopup_MoreGame");
    }

    public void Close_MoreGame()
    {
        isShowMoreGame = false;
        Log("Close_MoreGame");
    }

    // Ads
    public void Init_AdMob(string appId, GoogleMobileAds.Api.Mediation.Vungle.VungleRewardedVideoMediationExtras extras)
    {
        isVideoAdsAble = isViewInterAdsAble = true;
        Log("Init_AdMob", appId);
    }

    public void Init_AdMobRewardAds()
    {
        isVideoAdsAble = true;
        Log("Init_AdMobRewardAds");
    }

    public void Init_AdMobInterstitialAds()
    {
        isViewInterAdsAble = true;
        Log("Init_AdMobInterstitialAds");
    }

    // AdPosition is declared in the game's scripts (src/), which this library cannot name: any enum.
    public void Init_AdMobBannerAds(GoogleMobileAds.Api.AdSize size, Enum position)
    {
        isBannerLoaded = true;
        Log("Init_AdMobBannerAds", size, position);
    }

    public void ShowRewardedAds(Action<bool> done)
    {
        Log("ShowRewardedAds");
        done(true);
    }

    public void ShowInterAds() => Log("ShowInterAds");
    public void SetVisibleBannerAds(bool visible) => Log("SetVisibleBannerAds", visible);

    // Analytics
    public void FA_Init() => Log("FA_Init");
    public void FA_SetUserId(string id) => Log("FA_SetUserId", id);
    public void FA_SetUserProperty(string name, string value) => Log("FA_SetUserProperty", name, value);
    public void FA_LogEvent(string name) => Log("FA_LogEvent", name);
    public void FA_LogEvent(string name, string parameter, object value) => Log("FA_LogEvent", name, parameter, value);
    public void FA_LogEventPurchase(string amount) => Log("FA_LogEventPurchase", amount);

    // Play Games
    public void GPGS_AGC_UnlockAchievement(string id, float progress = 100f)
    {
        if (!achievements.Contains(id))
            achievements.Add(id);
        Log("GPGS_AGC_UnlockAchievement", id, progress);
    }

    public void GPGS_AGC_SendLeaderboardScore(long score, string id)
    {
        if (!bestScores.TryGetValue(id, out long best) || score > best)
            bestScores[id] = score;
        Log("GPGS_AGC_SendLeaderboardScore", score, id);
    }

    public void GPGS_AGC_ShowAchievementUI()
    {
        Log("GPGS_AGC_ShowAchievementUI", achievements.Count);
        foreach (var id in achievements)
            Log("achievement", id);
    }

    public void GPGS_AGC_ShowLeaderboardUI(string id)
    {
        Log("GPGS_AGC_ShowLeaderboardUI", id);
        foreach (var board in bestScores.Where(b => string.IsNullOrEmpty(id) || b.Key == id))
            Log("leaderboard", board.Key, board.Value);
    }

    public void GPGS_AGC_GetUserNickName(Action<string> done)
    {
        Log("GPGS_AGC_GetUserNickName");
        done(isLoginGPGS_AGC ? PP_GuestID : "");
    }

    public void GPGS_AGC_GetUserPic(Action<Sprite> done)
    {
        Log("GPGS_AGC_GetUserPic");
        done(isLoginGPGS_AGC ? userPic ??= new Sprite { name = "UserPic" } : null);
    }

    // Store: nothing is ever paid here.
    public void IAP_PurchaseItem(string itemId, Action<bool, Dictionary<string, object>> done)
    {
        Log("IAP_PurchaseItem", itemId, "-> unpaid");
        done(false, null);
    }

    public void IAP_RetryPurchase(Action<bool, List<object>> done)
    {
        Log("IAP_RetryPurchase", UnfinishedPurchases.Count);
        done(true, new List<object>(UnfinishedPurchases));
    }

    public void IAP_FinishPurchase(string transactionId, string payId)
    {
        UnfinishedPurchases.RemoveAll(p => p is Dictionary<string, object> d
            && d.TryGetValue("transaction_id", out var t) && t?.ToString() == transactionId
            && d.TryGetValue("pay_id", out var p2) && p2?.ToString() == payId);
        Log("IAP_FinishPurchase", transactionId, payId);
    }

    public void IAP_Consume_NowPurchase() => Log("IAP_Consume_NowPurchase");

    public void TORREREN_MailCS(string game, string userId, string version)
    {
        Log("TORREREN_MailCS", game, userId, version);
        Application.OpenURL("mailto:support@example.com?subject=" + Uri.EscapeDataString(game)
            + "&body=" + Uri.EscapeDataString("User ID: " + userId + "\nVersion: " + version));
    }

    // App config server
    public void NetRequestUrl(string url, Dictionary<string, object> parameters, Action<bool, object> done)
    {
        object data = null;
        bool ok;
        try
        {
            string dir = Environment.GetEnvironmentVariable("NEON_CONFIG_DIR");
            string body = string.IsNullOrEmpty(dir)
                ? http.GetStringAsync(url).GetAwaiter().GetResult()
                : File.ReadAllText(Path.Combine(dir, Uri.UnescapeDataString(new Uri(url).AbsolutePath).TrimStart('/')));
            using var doc = JsonDocument.Parse(body);
            data = ToPlain(doc.RootElement);
            ok = true;
        }
        catch (Exception)
        {
            ok = false;
        }
        Log("NetRequestUrl", url, ok ? "-> ok" : "-> failed");
        done(ok, data);
    }

    static object ToPlain(JsonElement e)
    {
        switch (e.ValueKind)
        {
            case JsonValueKind.Array:
                return e.EnumerateArray().Select(ToPlain).ToList();
            case JsonValueKind.Object:
                return e.EnumerateObject().ToDictionary(p => p.Name, p => ToPlain(p.Value));
            case JsonValueKind.String:
                return e.GetString();
            case JsonValueKind.Number:
                return e.TryGetInt64(out long l) ? (object)l : e.GetDouble();
            case JsonValueKind.True:
            case JsonValueKind.False:
                return e.GetBoolean();
            default:
                return null;
        }
    }
}

// The same SDK under its older name: GOS_Helper.Instance is TORREREN_Helper.Instance.
public class GOS_Helper : TORREREN_Helper
{
}
