// The parts other code calls and the Samples scene.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using SelleDor.Unity;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>
    /// Each test starts a new World, either the Samples scene or the default start. It drives the
    /// World with text commands through Run, or frame by frame through Host.Step, then checks
    /// component fields, the shown tree or the returned log.
    /// </summary>
    public class PartsSamplesTests
    {
        /// <summary>
        /// Passes when the points are within 0.001 of each other. That is far looser than the 1e-5
        /// of Vector3's ==, so float drift from frame-by-frame movement still passes. The message
        /// prints both points with two decimals, so they can look equal.
        /// </summary>
        static void Near(Vector3 expected, Vector3 actual)
        {
            Assert.True((expected - actual).magnitude < 1e-3f, expected + " != " + actual);
        }

        /// <summary>
        /// Advances exactly this many engine frames, one Host.Step each, for tests that count
        /// frames rather than seconds.
        /// </summary>
        static void Steps(int frames)
        {
            for (int i = 0; i < frames; i++)
            {
                Host.Step();
            }
        }

        // The icon is clamped at 1 % and sits 12 below the bar's tip.
        [Fact]
        public void SubmarineDistanceBarIconText()
        {
            var w = new World("Samples");
            var d = World.Find<SubmarineDistance>();
            Transform icon = World.Field<GameObject>(d, "submarineIcon_").transform;
            RectTransform bar = World.Field<Image>(d, "distanceBar_").rectTransform;
            Text text = World.Field<Text>(d, "distanceText_");
            // The three commands run in turn on the same objects. At 50 % the 350-high bar puts
            // the icon at -605 + 350 - 12 = -267. At the start (height 10) and at 1 % (height 7)
            // that sum falls below -605, where the icon is held.
            foreach (var (cmd, y, height, shown) in new[] { ("InitDistance", -605f, 10f, "0%"), ("UpdateDistance 50", -267f, 350f, "50%"), ("UpdateDistance 1", -605f, 7f, "1%") })
            {
                w.Run("click SubmarineDistance." + cmd);
                Assert.Equal(y, icon.localPosition.y, 0.01f);
                Assert.Equal(height, bar.sizeDelta.y, 0.01f);
                Assert.Equal(shown, text.text);
            }
        }

        [Fact]
        public void BulletMovesThenResetsAfter100()
        {
            var w = new World("Samples");
            var b = World.Find<BulletObj>();
            w.Run("click BulletObj.FireBullet 1,2,3");
            // The bullet moves 0.6 along z per frame. After 166 frames it has gone 99.6, still
            // under 100, so it is still flying. The 167th frame would take it to 100.2; instead it
            // must be switched off and back at the origin.
            Steps(166);
            Near(new Vector3(1f, 2f, 3f + 0.6f * 166), b.transform.localPosition);
            Assert.True(b.Fire && b.gameObject.activeSelf);
            Steps(1);
            Assert.False(b.Fire || b.gameObject.activeSelf);
            Near(Vector3.zero, b.transform.localPosition);
        }

        // The animation events of the lobby camera, the run, the combo and the result, and Self_AniEventMgr, in one run.
        [Fact]
        public void AnimationEventsThroughARun()
        {
            var w = new World().Lobby();
            TerrainManager tm = TerrainManager.instance_;
            // BackgroundBitAnimation raises updateStopAnimation, and 1.1 s of game time later the
            // flag must be cleared again.
            tm.BackgroundBitAnimation(30);
            Assert.True(tm.updateStopAnimation);
            w.Run("wait 1.1");
            Assert.False(tm.updateStopAnimation);

            // Three seconds of play must carry the character past z = 30.
            w.Play(3);
            Assert.True(World.Game.CharacterTransform.position.z > 30f);
            // Among active objects with a TerrainObject, picks the one farthest along z. Its
            // effect is switched on by hand and must switch itself off within 0.6 s.
            TerrainObject note = Host.AllObjects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<TerrainObject>()).Where(n => n != null).OrderBy(n => n.transform.position.z).Last();
            GameObject fx = World.Field<GameObject>(note, "objEffect_");
            fx.SetActive(true);
            w.Run("wait 0.6");
            Assert.False(fx.activeSelf);
            GameObject copy = Object.Instantiate(fx);
            copy.SetActive(true);
            // The destroy event goes to a copy, leaving the scene's own effect untouched. The
            // check waits one frame and uses Unity's overloaded ==, which is true for a destroyed
            // object.
            copy.SendMessage("Event_GameObject_Destroy");
            Steps(1);
            Assert.True(copy == null);

            // Thirty-two more seconds end the run and open the result popup, where the combo
            // animation and the upgrade are then tried.
            w.Run("wait 32");
            Assert.Contains("[GameUIManager/resultPopup]", w.Run("show"));
            GameObject combo = World.Field<Animator>(World.Ui, "comboAni_").gameObject;
            World.Ui.SetCombo(1);
            Assert.True(combo.activeSelf);
            w.Run("wait 0.6");
            Assert.False(combo.activeSelf);
            // A thousand points make the upgrade affordable, so its effect appears and is gone 1.1
            // s later.
            World.Game.PlayerData.currentPoint_ = 1000;
            Assert.Contains("[GameUIManager/resultPopup/upgradeEffect]", w.Run("click ResultPopup.OnClickUpgradeBtn", "show"));
            Assert.DoesNotContain("upgradeEffect", w.Run("wait 1.1", "show"));
            string lobby = w.Run("click ResultPopup.OnClickLobby", "wait 1.1", "show");
            Assert.Contains("[GameUIManager/LobbyGroup]", lobby);
            Assert.DoesNotContain("resultPopup", lobby);
        }

        [Fact]
        public void MusicListByIndexReadOrCached()
        {
            var l = new JSONMusicListJsonLoader();
            // Before LoadAndCache the names come straight from the list by index. Index 5 lies
            // past the list and gives an empty string, both before and after caching.
            Assert.Equal(("MidnightGrid", "Grid Runner", ""), (l.GetMusicName(1), l.GetArtistName(1), l.GetMusicName(5)));
            l.LoadAndCache();
            Assert.Equal(("NeonPulse", "Synth Unit", ""), (l.GetMusicName(0), l.GetArtistName(0), l.GetArtistName(5)));
        }

        [Fact]
        public void LoadingScreenKeptAcrossSceneLoad()
        {
            var w = new World();
            // Six seconds pass before the loading panel is checked absent and the LogoManager
            // buttons are clicked.
            w.Run("wait 6");
            LoadingManager lm = LoadingManager.instance_;
            Assert.DoesNotContain("[LoadingPanel]", w.Run("show"));
            Assert.Contains("[LoadingPanel]", w.Run("click LogoManager.OnClickPriacyPolicy", "click LogoManager.OnClickEULA", "show"));
            // Steps at most 120 frames until the next scene's GameManager exists; the cap stops a
            // load that never finishes from looping forever.
            for (int i = 0; i < 120 && GameManager.instance_ == null; i++)
            {
                Steps(1);
            }
            Assert.Contains("[LoadingPanel]", w.Run("show"));
            // The same LoadingManager is still the instance after the scene load, and still
            // loading. One second later it has stopped and hidden the panel. Unity's overloaded !=
            // shows it was not destroyed.
            Assert.True(lm.loading && lm == LoadingManager.instance_);
            Assert.DoesNotContain("[LoadingPanel]", w.Run("wait 1", "show"));
            Assert.True(lm != null && !lm.loading);
        }

        [Fact]
        public void PropertyBuilderJson()
        {
            // ExternalNickname gets an empty string, and no key for it may appear, because the
            // list below is compared whole.
            string json = new PropertyBuilder(7, "key", "secret").DisplaySdkVersion(true).ExtraSessionInfo("extra").ExternalNickname("")
                .AndroidAllowVm(false).AndroidGcmSenderId("gcm").ToJSON();
            // Each member becomes name=raw JSON, so strings keep their quotes while numbers and
            // booleans do not. Ordinal sorting makes the check independent of the order in which
            // the builder writes keys.
            var values = JsonDocument.Parse(json).RootElement.EnumerateObject().Select(p => p.Name + "=" + p.Value.GetRawText()).OrderBy(s => s, StringComparer.Ordinal);
            Assert.Equal(new[]
            {
                "allow_vm=false", "android_csboard_orientation=0", "android_gcm_sender_id=\"gcm\"", "android_screen_orientation=0",
                "android_target_market=0", "app_id=7", "app_key=\"key\"", "app_secret=\"secret\"", "display_sdk_version=true",
                "extra_session_info=\"extra\"", "log_level=0", "target_server=0",
            }, values);
        }

        [Fact]
        public void PointOfOneRectInAnother()
        {
            new World();
            var panel = new GameObject("panel").AddComponent<RectTransform>();
            panel.position = new Vector3(50f, 20f, 0f);
            var from = new GameObject("from").AddComponent<RectTransform>();
            from.SetParent(panel, false);
            from.anchoredPosition = new Vector2(250f, 180f);
            from.sizeDelta = new Vector2(100f, 50f);
            from.pivot = new Vector2(0f, 1f);
            var canvas = new GameObject("canvas").AddComponent<RectTransform>();
            canvas.position = new Vector3(100f, 50f, 0f);
            canvas.localScale = new Vector3(2f, 2f, 1f);
            var to = new GameObject("to").AddComponent<RectTransform>();
            to.SetParent(canvas, false);
            to.sizeDelta = new Vector2(40f, 40f);
            to.anchoredPosition = new Vector2(10f, 10f);
            // from's world point is panel (50, 20) plus its local (250, 180), i.e. (300, 200). In
            // the canvas's frame at (100, 50) with scale 2, that is ((300 - 100) / 2, (200 - 50) /
            // 2) = (100, 75). from's size and pivot do not change this.
            Vector2 p = from.switchToRectTransform(to);
            Near(new Vector3(100f, 75f, 0f), p);
            // Using the result as to's anchoredPosition must land to on from's world point: 100 +
            // 2 × 100 = 300 and 50 + 2 × 75 = 200.
            to.anchoredPosition = p;
            Near(new Vector3(300f, 200f, 0f), to.position);
        }

        // One case per login mode; an unfinished purchase is waiting for the retry.
        [Theory]
        [InlineData(Sample_TORRERENHelper.UseLogin.GamePlay_Guest, "PPPlugin_LoginGameCenter")]
        [InlineData(Sample_TORRERENHelper.UseLogin.SNS_Guest, "PPPlug_LoginGuest")]
        [InlineData(Sample_TORRERENHelper.UseLogin.NotUse, null)]
        public void HelperSample(Sample_TORRERENHelper.UseLogin mode, string login)
        {
            var w = new World("Samples");
            World.Find<Sample_TORRERENHelper>().NowUseLogin = mode;
            // One unfinished purchase is queued first. The log must show a retry of exactly one,
            // then its finish with the transaction id before the pay id, no consume, and an empty
            // queue at the end.
            TORREREN_Helper.Instance.UnfinishedPurchases.Add(new Dictionary<string, object> { ["pay_id"] = "p1", ["transaction_id"] = "t1" });
            string log = w.Run("wait 0.5", "click Sample_TORRERENHelper.ShowMoreGame", "click Sample_TORRERENHelper.BuyItem item1", "click Sample_TORRERENHelper.SendCS_Mail");
            // The bool is concatenated as True or False, so PPPlug_Init must log True only in the
            // GameCenter mode.
            foreach (string s in new[] { "TORREREN_Helper Init Complete!", "[helper] PPPlug_Init " + (login == "PPPlugin_LoginGameCenter"),
                "[helper] Init_MoreGame 600", "[helper] IAP_RetryPurchase 1", "[helper] IAP_FinishPurchase t1 p1", "[helper] ShowPopup_MoreGame",
                "[helper] IAP_PurchaseItem item1 -> unpaid", "[open] mailto:" })
            {
                Assert.Contains(s, log);
            }
            // Each login call must appear exactly when it is the mode's own; with NotUse neither
            // appears.
            foreach (string s in new[] { "PPPlugin_LoginGameCenter", "PPPlug_LoginGuest" })
            {
                Assert.Equal(s == login, log.Contains(s));
            }
            string mail = log.Substring(log.IndexOf("[open] mailto:"));
            // The three Korean labels are compared in percent-encoded form, as they appear inside
            // the mailto link.
            Assert.All(new[] { "게임이름", "유저id", "앱버전" }, s => Assert.Contains(Uri.EscapeDataString(s), mail));
            Assert.DoesNotContain("IAP_Consume", log);
            Assert.Empty(TORREREN_Helper.Instance.UnfinishedPurchases);
        }

        [Fact]
        public void AdMobAnalyticsPlayGamesSamples()
        {
            var w = new World("Samples");
            // Right after loading, the click logs no ShowRewardedAds; only after 3.5 s does the
            // same click reach it.
            Assert.DoesNotContain("ShowRewardedAds", w.Run("click Sample_TORRERENHelper_AdMob.ShowRewardAds"));
            string log = w.Run("wait 3.5", "click Sample_TORRERENHelper_AdMob.ShowRewardAds", "click Sample_TORRERENHelper_AdMob.ShowInterstitialAds",
                "click Sample_TORRERENHelper_AdMob.ShowBannerAds", "click Sample_TORRERENHelper_GPGS.SendLeaderBoardScore 100 lb1",
                "click Sample_TORRERENHelper_GPGS.UnLockAchievment ach1", "click Sample_TORRERENHelper_GPGS.SignOut_GPGS");
            foreach (string s in new[] { "Init_AdMobRewardAds", "Init_AdMobInterstitialAds", "Init_AdMobBannerAds SmartBanner Bottom", "ShowRewardedAds",
                "ShowInterAds", "SetVisibleBannerAds True", "FA_Init", "FA_SetUserId", "FA_SetUserProperty Gold 1000", "FA_LogEvent level_up level 10",
                "FA_LogEventPurchase", "Init_GPGS_AGC_WithoutNEON", "GPGS_AGC_GetUserNickName", "GPGS_AGC_GetUserPic",
                "GPGS_AGC_SendLeaderboardScore 100 lb1", "GPGS_AGC_UnlockAchievement ach1", "GPGS_SignOut" })
            {
                Assert.Contains("[helper] " + s, log);
            }
            // SignOut_GPGS clears the helper's login flag.
            Assert.False(TORREREN_Helper.Instance.isLoginGPGS_AGC);
        }

        [Fact]
        public void TweensMoveRotateScaleAndLoop()
        {
            var w = new World("Samples");
            Transform a = World.Obj("Basics/cubeA").transform, b = World.Obj("Basics/cubeB").transform, t = World.Obj("Sequences/target").transform;
            // Positions are checked at 0.5, 1, 2 and 4 s. cubeA is halfway to (-2, 2) at 0.5 s;
            // both cubes are there at 1 s and back at the origin at 2 s. The target is at (2, 2)
            // turned 135° at 1 s, at (4, 2) with y scale 0.2 at 2 s, and fully reset at 4 s.
            w.Run("wait 0.5");
            Near(new Vector3(-1f, 1f, 0f), a.position);
            w.Run("wait 0.5");
            Near(new Vector3(-2f, 2f, 0f), a.position);
            Near(new Vector3(-2f, 2f, 0f), b.position);
            Near(new Vector3(2f, 2f, 0f), t.position);
            Near(new Vector3(0f, 135f, 0f), t.eulerAngles);
            w.Run("wait 1");
            Near(Vector3.zero, a.position);
            Near(Vector3.zero, b.position);
            Near(new Vector3(4f, 2f, 0f), t.position);
            Near(new Vector3(1f, 0.2f, 1f), t.localScale);
            w.Run("wait 2");
            Near(Vector3.zero, t.position);
            Near(Vector3.one, t.localScale);
        }

        [Fact]
        public void VRCursorFollowsMouseAndReachesInputModule()
        {
            var w = new World("Samples");
            // The cursor object and VRInputModule must report the same world point for one mouse
            // position.
            w.Run("mouse 300 400");
            Near(new Vector3(3f, 3f, 0f), World.Obj("VRCursor").transform.position);
            Near(new Vector3(3f, 3f, 0f), VRInputModule.cursorPosition);
            string log = w.Run("mouse 500 600", "mouse 500 600", "mouse 500 600 click", "mouse 0 0", "mouse 0 0", "mouse 0 0 click");
            // Enter must come before submit and submit before exit. The last "[vr] submit" being
            // the first one shows that the click at 0 0 submits nothing.
            int enter = log.IndexOf("[vr] enter VRTarget"), submit = log.IndexOf("[vr] submit VRTarget"), exit = log.IndexOf("[vr] exit VRTarget");
            Assert.True(enter >= 0 && enter < submit && submit < exit, log);
            Assert.Equal(submit, log.LastIndexOf("[vr] submit"));
        }

        [Fact]
        public void CooldownMaskFollowsButton()
        {
            var w = new World("Samples");
            var mask = World.Find<SoftMaskScript>();
            w.Run("wait 2");
            // The checks use ranges, not exact values: after 2 s the cut-off is just under half,
            // after 3 s just under three quarters.
            Assert.InRange(mask.CutOff, 0.45f, 0.5f);
            w.Run("wait 1");
            Assert.InRange(mask.CutOff, 0.7f, 0.75f);
        }
    }
}
