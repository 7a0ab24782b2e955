/*
 * Covers the title and lobby screens by driving a World with shell commands (click, wait, key,
 * show) and checking the returned text, the log, live objects and the PlayerData.dat save. A first
 * run asks for consent; a second World given the same save folder enters by itself. The lobby
 * tests cover the config overrides, browsing, buying and upgrading cars, the settings toggles, the
 * achievements popup and starting a run. Save checks read the file again each time, so they see
 * only what the game has written, not its in-memory data.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using GameData;
using Start;
using UnityEngine;
using UnityEngine.UI;

namespace Tests
{
    public class TitleLobbyTests
    {
        // What PlayerData.dat holds now.
        static PlayerData Saved(World w)
        {
            // Reads the file fresh on every call and deserializes it with BinaryFormatter.
            using var f = File.OpenRead(Path.Combine(w.SaveDir, "PlayerData.dat"));
            return (PlayerData)new BinaryFormatter().Deserialize(f);
        }

        /// <summary>
        /// Finds the car by its exact name in the list.
        /// </summary>
        static int Level(PlayerData p, string car) { return p.carDataList_.Find(c => c.carName_ == car).carLV_; }

        static float X(string path) { return World.Obj(path).transform.localPosition.x; }

        [Fact]
        public void IntroAndConsentOnFirstRun()
        {
            var w = new World();
            // Starting with the argument "Running" logs the usage line, and the scene command with
            // that name prints Shell.Usage.
            Program.Main(new[] { "Running" });
            Assert.Contains("usage: dotnet run --project start [-- Logo|Samples]", w.Log);
            Assert.Contains(Shell.Usage, w.Run("scene Running"));
            // The click made as the intro ends leaves the first box off; only the next click ticks
            // it.
            string o = w.Run("wait 3.5", "click LogoManager.OnClickPriacyPolicy", "wait 1", "show");
            Assert.Contains("[appsflyer] init", o);
            Assert.Contains("[helper] Init_AdMobBannerAds", o);
            Assert.Contains("[LogoManager/titleIntro] alpha 1", o);
            Image[] boxes = World.Field<Image[]>(World.Find<LogoManager>(), "btnImage_");
            Assert.Equal("checkOff", boxes[0].sprite.name);
            o = w.Run("click LogoManager.OnClickPriacyPolicy", "show");
            Assert.Equal("checkOn", boxes[0].sprite.name);
            // One ticked box is not enough; loading starts only after both are ticked.
            Assert.DoesNotContain("[LoadingPanel]", o);
            o = w.Run("click LogoManager.OnClickEULA", "show");
            Assert.Equal("checkOn", boxes[1].sprite.name);
            Assert.Contains("[LoadingPanel]", o);
            o = w.Run("wait 3", "show");
            // The agreement is kept in PlayerPrefs, and the account is logged as new.
            Assert.True(PlayerPrefs.HasKey("AgreePolicy"));
            Assert.Contains("[helper] FA_LogEvent Account_Check Success New", o);
            Assert.Contains("[GameUIManager/LobbyGroup]", o);
        }

        [Fact]
        public void ReturningPlayerEntersByItself()
        {
            var first = new World().Lobby();
            // Sharing the first World's save folder makes this a returning player: no consent
            // buttons, and the account is logged as existing.
            var w = new World(saveDir: first.SaveDir);
            Assert.DoesNotContain("btnGroup", w.Run("wait 4.5", "show"));
            string o = w.Run("wait 3", "show");
            Assert.Contains("[helper] FA_LogEvent Account_Check Success Existing", o);
            Assert.Contains("[GameUIManager/LobbyGroup]", o);
        }

        [Fact]
        public void LinksFollowSystemLanguage()
        {
            // LANG is process-wide, so it is restored in the finally block.
            string lang = Environment.GetEnvironmentVariable("LANG");
            try
            {
                var w = new World();
                foreach (var (env, code) in new[] { ("ko_KR.UTF-8", "ko"), ("en_US.UTF-8", "en") })
                {
                    // The two-letter code from LANG becomes the suffix of both links.
                    Environment.SetEnvironmentVariable("LANG", env);
                    string o = w.Run("click LogoManager.OnClickPolicyText", "click LogoManager.OnClickEULAText");
                    Assert.Contains("[open] https://docs.example/privacy-policy/" + code, o);
                    Assert.Contains("[open] https://docs.example/eula/" + code, o);
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("LANG", lang);
            }
        }

        [Fact]
        public void LoadingTheGame()
        {
            var w = new World().Lobby();
            string o = w.Run("show");
            Assert.Contains("[GameUIManager/LobbyGroup]", o);
            Assert.DoesNotContain("[LoadingPanel]", o);
            Assert.Contains("[helper] PPPlugin_LoginGameCenter", w.Log);
            // A fresh save has the first car at level 1 and the other two at 0, which is locked.
            Assert.Equal(new[] { 1, 0, 0 }, Saved(w).carDataList_.Select(c => c.carLV_));
            PlayerData p = World.Game.PlayerData;
            // The defaults when no config file is present.
            Assert.Equal((3, 5, 2), (p.moreGame_, p.Review_, p.interad_));
            Assert.Contains("Sound/NeonPulse", SoundManager.s_Inst._mapSoundClip.Keys);
            Assert.Contains("Sound/MidnightGrid", SoundManager.s_Inst._mapSoundClip.Keys);

            p.currentPoint_ = 77;
            World.Game.SavePlayerData();
            string config = Directory.CreateTempSubdirectory("t1-config").FullName;
            // Places the file at the path part of URL_appConfig inside the temporary folder, so
            // that the new World finds it there.
            string file = Path.Combine(config, new Uri(World.Game.URL_appConfig).AbsolutePath.TrimStart('/'));
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, "[{\"moregame\":7,\"Review\":8,\"interad\":9}]");
            o = new World(configDir: config, saveDir: w.SaveDir).Lobby().Run("show");
            p = World.Game.PlayerData;
            // The file's values replace the defaults, and the shared save keeps the 77 points.
            Assert.Equal((7, 8, 9), (p.moreGame_, p.Review_, p.interad_));
            Assert.Contains("LobbyTopGroup/currentPoint: 77", o);
        }

        [Fact]
        public void BrowsingCars()
        {
            var w = new World().Lobby();
            // Going back from the first car does not wrap round.
            w.Run("click GameUIManager.OnClickCarPrevSelect");
            Assert.Equal(0, World.Game.SelectCar);
            // The second click comes during the 0.6 s change and is ignored, so only one step is
            // taken.
            string o = w.Run("click GameUIManager.OnClickCarNextSelect", "click GameUIManager.OnClickCarNextSelect", "show");
            Assert.Equal(1, World.Game.SelectCar);
            Assert.Contains("carInfo/carName: N350 GT", o);
            Assert.Contains("carInfo/hpGage: 120", o);
            Assert.Contains("[GameUIManager/LobbyGroup/carInfo/lockInfo]", o);
            Assert.Contains("lockGold: 500", o);
            Assert.Contains("car N330 GT:", o);
            // The selection is saved only after the change has finished, 0.6 s later.
            Assert.Equal(0, Saved(w).selectCar_);
            Assert.Contains("car N350 GT: (0.00, 0.00, 4.00)", w.Run("wait 0.6", "show"));
            Assert.Equal(1, Saved(w).selectCar_);
            w.Run("click GameUIManager.OnClickCarNextSelect", "wait 0.6", "click GameUIManager.OnClickCarNextSelect");
            Assert.Equal(2, World.Game.SelectCar);
        }

        [Fact]
        public void BuyingACar()
        {
            var w = new World().Lobby();
            string o = w.Run("click GameUIManager.OnClickCarNextSelect", "wait 0.6", "click CarInfomation.OnClickBuyCar", "show");
            // The second car costs 500.
            Assert.Contains("systemPopup/msgBox: There are not enough points.", o);
            w.Run("click SystemPopup.OnClickOkAndYesBtn");
            World.Game.PlayerData.currentPoint_ = 600;
            o = w.Run("click CarInfomation.OnClickBuyCar", "show");
            Assert.Contains("[helper] FA_LogEvent Buy_Vehicle BuyEquipments vehicle2", o);
            Assert.DoesNotContain("lockInfo]", o);
            // 600 - 500 leaves 100, both on screen and in the save.
            Assert.Contains("LobbyTopGroup/currentPoint: 100", o);
            PlayerData s = Saved(w);
            Assert.Equal(100f, s.currentPoint_);
            Assert.Equal(1, Level(s, "N350 GT"));
        }

        [Fact]
        public void Upgrading()
        {
            var w = new World().Lobby();
            World.Game.PlayerData.currentPoint_ = 150;
            string o = w.Run("click GameUIManager.OnClickUpgrade", "show");
            // Level 1 has 100 HP, the next level 110, and the step costs 100.
            Assert.Contains("upgradePopup/baseText: 100", o);
            Assert.Contains("upgradePopup/upgradeText: 110", o);
            Assert.Contains("upgradePopup/UpgradePointText: 100", o);
            o = w.Run("click UpgradePopup.OnClickUpgradeBtn", "show");
            Assert.Contains("upgradePopup/baseText: 110", o);
            Assert.Contains("upgradePopup/upgradeText: 120", o);
            // At level 2 the next step costs 200, more than the 50 left.
            Assert.Contains("upgradePopup/UpgradePointText: 200", o);
            Assert.Contains("carInfo/hpGage: 110", o);
            Assert.Contains("LobbyTopGroup/currentPoint: 50", o);
            PlayerData s = Saved(w);
            Assert.Equal((50f, 2), (s.currentPoint_, Level(s, "N330 GT")));

            Assert.Contains("msgBox: There are not enough points.", w.Run("click UpgradePopup.OnClickUpgradeBtn", "show"));
            // The refused upgrade leaves the car at level 2.
            Assert.Equal(2, Level(World.Game.PlayerData, "N330 GT"));
            w.Run("click SystemPopup.OnClickOkAndYesBtn", "click GameUIManager.OnClickBackground");
            var list = World.Game.PlayerData.carDataList_;
            // Replaces the entry with one at level 10, so the upgrade button refuses and the popup
            // does not open.
            list[list.FindIndex(c => c.carName_ == "N330 GT")] = new CAR_DATA { carName_ = "N330 GT", carLV_ = 10 };
            o = w.Run("click GameUIManager.OnClickUpgrade", "show");
            Assert.Contains("msgBox: Upgrade status is maximum.", o);
            Assert.DoesNotContain("[GameUIManager/upgradePopup]", o);
            w.Run("click SystemPopup.OnClickOkAndYesBtn", "click GameUIManager.OnClickStart");
            // 100 + 10 × (10 - 1) gives 190 at level 10.
            Assert.Equal(190f, World.Game.MainChar.MaxHitPoint);
        }

        [Fact]
        public void Settings()
        {
            var w = new World().Lobby();
            string id = TORREREN_Helper.Instance.PP_GuestID;
            string o = w.Run("click GameUIManager.OnClickSetting", "show");
            Assert.Contains("settingPopup/pinText: PIN : " + id, o);
            Assert.Contains("settingPopup/appVersion: VERSION : 1.0.0", o);
            // Each entry holds the button, the saved field and the group it shows; one click turns
            // sound and vibration off and the controller on.
            var toggles = new[] { ("Sound", "sound_", "musicOffGroup0"), ("Vibration", "vibration_", "vibrationOffGroup0"), ("Controller", "controller_", "controllerOnGroup0") };
            foreach (var (button, field, group) in toggles)
            {
                Assert.Contains("[GameUIManager/settingPopup/" + group + "]", w.Run("click SettingPopup.OnClick" + button, "show"));
                // Only controller_ is saved true afterwards.
                Assert.Equal(field == "controller_", typeof(PlayerData).GetField(field).GetValue(Saved(w)));
            }
            Assert.True(SoundManager.s_Inst._IsMute);
            // With sound off the mixer is muted and the camera's audio is silent.
            Assert.Equal(0f, SoundManager.s_Inst._CamAudio.volume);
            o = w.Run("click SettingPopup.OnClickCustomerService");
            // Two words, then the guest ID and the version.
            Assert.Matches(@"\[helper\] TORREREN_MailCS \w+ \w+ " + id + " 1.0.0", o);
            Assert.Contains("[open] mailto:", o);
        }

        [Fact]
        public void PlayGamesPopup()
        {
            var w = new World().Lobby();
            Assert.True(World.Obj("GameUIManager/LobbyTopGroup/btnGoogleNApple0").activeSelf);
            Assert.False(World.Obj("GameUIManager/LobbyTopGroup/btnGoogleNApple1").activeSelf);
            World.Game.PlayerData.currentPoint_ = 150;
            w.Run("click GameUIManager.OnClickUpgrade", "click UpgradePopup.OnClickUpgradeBtn", "click GameUIManager.OnClickBackground");
            // One upgrade, then a run ended by force through RESULT and a return to the lobby, so
            // the first-upgrade achievement is reported when the list is opened.
            w.Play(3).Run("click GameManager.CurrentState RESULT", "click ResultPopup.OnClickLobby", "wait 1.1");
            string o = w.Run("click GameUIManager.OnClickGoogleAchive", "show", "click GooglePopup.OnClickAchive", "click GooglePopup.OnClickLeader");
            Assert.Contains("[GameUIManager/GooglePopup]", o);
            Assert.Contains("[helper] GPGS_AGC_ShowAchievementUI", o);
            Assert.Contains("[helper] achievement YOUR_ACHIEVEMENT_FIRST_UPGRADE_ID", o);
            Assert.Contains("[helper] GPGS_AGC_ShowLeaderboardUI", o);
            Assert.Contains("[helper] leaderboard <LEADERBOARD_SCORE_ID>", o);
        }

        [Fact]
        public void StartingARun()
        {
            var w = new World().Lobby();
            string o = w.Run("click GameUIManager.OnClickCarNextSelect", "wait 0.6", "click GameUIManager.OnClickStart", "show");
            // A locked car cannot start a run, and the in-game screen stays hidden.
            Assert.Contains("msgBox: The car is locked and can not be played.", o);
            Assert.DoesNotContain("[GameUIManager/ingameTop]", o);
            o = w.Run("click SystemPopup.OnClickOkAndYesBtn", "click GameUIManager.OnClickCarPrevSelect", "wait 0.6",
                "click GameUIManager.OnClickStart", "wait 0.9", "show");
            Assert.Contains("[GameUIManager/ingameTop]", o);
            Assert.DoesNotContain("LobbyGroup]", o);
            // At 0.9 s the in-game screen is up but the music has not started.
            Assert.DoesNotContain("music:", o);
            o = w.Run("wait 0.2", "show");
            // By 1.1 s the music has started with this song.
            Assert.Contains("music: MidnightGrid", o);
            Assert.Contains("musicNameGroup/musicTitle: MidnightGrid", o);
            Assert.Contains("musicNameGroup/artistName: Grid Runner", o);
            Assert.Contains("\nnote ", o);
            w.Run("wait 1.2");
            Assert.Equal(30f, X("GameUIManager/ingameTop/musicNameGroup"), 1);
            w.Run("wait 2");
            // The title group is at x 30 at first and at 370 two seconds later.
            Assert.Equal(370f, X("GameUIManager/ingameTop/musicNameGroup"), 1);
        }

        [Fact]
        public void UpgradeCostByLevelAndLevelCap()
        {
            new World().Lobby();
            // A car at level 10 has nothing left to pay for.
            Assert.Equal(0, World.Game.UpgradeCost(10));

            var p = new PlayerData();
            p.carDataList_.Add(new CAR_DATA { carName_ = "A", carLV_ = 10 });
            p.carDataList_.Add(new CAR_DATA { carName_ = "B", carLV_ = 9 });
            Assert.False(p.CarLevelUp("A"));
            Assert.True(p.CarLevelUp("B"));
            // Once B reaches 10, further level-ups are refused, so both cars end at 10.
            Assert.False(p.CarLevelUp("B"));
            Assert.Equal(new[] { "A10", "B10" }, p.carDataList_.Select(c => c.carName_ + c.carLV_));
        }
    }
}
