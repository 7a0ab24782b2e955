/*
 * Tests what follows a run: the result popup's scores, points and upgrade, and the review prompt
 * with what the save keeps of it. They also cover the choice among review, more-games and
 * interstitial, the sound manager, and the Escape key. Each test builds a World from the lobby, or
 * on a kept save directory, then plays or forces the result state with Run commands and reads the
 * shown tree or the log. Ask writes into the live PlayerData, so it must come after Lobby.
 */
using System.IO;
using UnityEngine;

namespace Tests
{
    public class ResultTests
    {
        // The review, more-games and interstitial settings (the config's), set after the game's init.
        static void Ask(int review, int moreGame, int interad)
        {
            var d = World.Game.PlayerData;
            d.Review_ = review;
            d.moreGame_ = moreGame;
            d.interad_ = interad;
        }

        // Ends the run now, then shows the screen 1.1 s later (after the prompt's delay).
        static string End(World w)
        {
            return w.Run("click GameManager.CurrentState RESULT", "wait 1.1", "show");
        }

        /// <summary>
        /// Each line only has to occur somewhere in the text; neither order nor count is checked.
        /// </summary>
        static void Has(string text, params string[] lines)
        {
            foreach (string line in lines)
            {
                Assert.Contains(line, text);
            }
        }

        [Fact] // A run ends (hp 0); 30 + 10 × 6 (649 m) = 90; ad, upgrade, restart, interstitial, lobby, saved.
        public void Result()
        {
            // Forty seconds of play run until hp reaches 0, and the score and combo are sent to
            // the two leaderboards as the run ends.
            var w = new World().Lobby().Play(40);
            Has(w.Log, "GPGS_AGC_SendLeaderboardScore 90 <LEADERBOARD_SCORE_ID>", "GPGS_AGC_SendLeaderboardScore 10 <LEADERBOARD_COMBO_ID>");
            Has(w.Run("show"), "totalScoreText: 90", "getObjectCntText: 30", "maxComboCntText: 10", "adsDoublePoint: 180",
                "upgradePoint: 100", "pointText: 90", "[GameUIManager/resultPopup/bestScoreGroup0]");
            // The ad doubles the result: pointText goes from 90 to the 180 offered in
            // adsDoublePoint.
            Has(w.Run("click ResultPopup.OnClickAds", "show"), "ShowRewardedAds", "pointText: 180");
            // The upgrade costs the 100 shown, leaving 180 - 100 = 80, and the next upgrade then
            // asks 200.
            Has(w.Run("click ResultPopup.OnClickUpgradeBtn", "show"), "pointText: 80", "upgradePoint: 200");
            // Restart leads back into a run within 8 s, with the result popup closed.
            string again = w.Run("click ResultPopup.OnClickRestart", "wait 8", "show");
            Has(again, "[GameUIManager/ingameTop]");
            Assert.DoesNotContain("resultPopup", again);
            // Play count 2 (interstitial every 2nd): one second after the result, not before.
            Assert.DoesNotContain("ShowInterAds", w.Run("click GameManager.CurrentState RESULT", "wait 0.9"));
            Has(w.Run("wait 0.2"), "ShowInterAds");
            string second = w.Run("show");
            // The forced second run scored 8, added to the 80 left: 88. Since 8 is under the best
            // of 90, no new-best group shows and bestScore_ stays 90.
            Has(second, "totalScoreText: 8", "pointText: 88");
            Assert.DoesNotContain("bestScoreGroup0", second);
            Assert.Equal(90, World.Game.PlayerData.bestScore_);
            Has(w.Run("click ResultPopup.OnClickLobby", "wait 1.1", "show"), "[GameUIManager/LobbyGroup]", "currentPoint: 88");
            // A new World on the same save directory must read back the 88 points and the gauge
            // the first world saved.
            Has(new World(saveDir: w.SaveDir).Lobby().Run("show"), "currentPoint: 88", "hpGage: 110");
        }

        [Theory] // No → never again (kept without another result), later → not this session, review → the store page; Escape then leaves the result.
        [InlineData("OnClickNoBtn", false)]
        [InlineData("OnClickLaterBtn", true)]
        [InlineData("OnClickReview", false)]
        public void ReviewPrompt(string button, bool askedNextSession)
        {
            var w = new World().Lobby();
            Ask(1, 0, 0);
            Has(End(w.Play(3)), "[GameUIManager/reviewPopup]");
            string clicked = w.Run("click ReviewPopup." + button, "show");
            Assert.DoesNotContain("reviewPopup", clicked);
            // Only the review button opens the store link.
            Assert.Equal(button == "OnClickReview", clicked.Contains("[open] market://"));
            // The save files are copied right after the button press, before the Escape and the
            // second run write to the directory. The next session therefore starts from what they
            // hold at that moment.
            string kept = Directory.CreateTempSubdirectory("neon-kept").FullName;
            foreach (string file in Directory.GetFiles(w.SaveDir))
            {
                File.Copy(file, Path.Combine(kept, Path.GetFileName(file)));
            }
            Has(w.Run("key Escape", "wait 1.1", "show"), "[GameUIManager/LobbyGroup]");
            // A second run in the same session never shows the prompt again, whichever button was
            // pressed.
            Assert.DoesNotContain("reviewPopup", End(w.Play(3)));
            var next = new World(saveDir: kept).Lobby();
            Ask(1, 0, 0);
            // A new World on the copied files, with the same settings, shows the prompt again only
            // after Later.
            Assert.Equal(askedNextSession, End(next.Play(3)).Contains("[GameUIManager/reviewPopup]"));
        }

        [Fact] // Music looping and once, fade-out, pause and resume, effects with their delay, stop, mute (a track asked for meanwhile plays).
        public void Sound()
        {
            var w = new World().Lobby();
            AudioSource music = SoundManager.s_Inst._CamAudio;
            // After 35 s the looping track is shown at 5.0 s, so it wrapped rather than stopped.
            Has(w.Run("click SoundManager.PlayBGM Sound/NeonPulse true", "wait 35", "show"), "music: NeonPulse 5.0 s");
            // StopBGM fades: 0.25 s in, the music still plays at about half volume, and 0.3 s
            // later it is gone.
            w.Run("click SoundManager.StopBGM", "wait 0.25");
            Assert.True(music.isPlaying);
            Assert.InRange(music.volume, 0.45f, 0.55f);
            Assert.DoesNotContain("music:", w.Run("wait 0.3", "show"));
            // The once-only track is paused after 10 s. The 5 s waited while paused do not move
            // it, so it resumes at 10.0 s, and 25 s later it has ended.
            w.Run("click SoundManager.PlayBGM Sound/MidnightGrid false", "wait 10", "click SoundManager.SoundResume true");
            Assert.DoesNotContain("music:", w.Run("wait 5", "show"));
            Has(w.Run("click SoundManager.SoundResume false", "show"), "music: MidnightGrid 10.0 s");
            Assert.DoesNotContain("music:", w.Run("wait 25", "show"));
            // Each PlayEffect prints its result: the path plus a running counter, or an empty
            // string when the same sound is asked for again at once. The refused call takes no
            // number, so the counter goes 0, 1, 2. Carriage returns are removed so the expected
            // text can use plain line feeds.
            Has(w.Run("click SoundManager.PlayEffect 0,0,0 Sound/NeonPulse", "click SoundManager.PlayEffect 0,0,0 Sound/NeonPulse",
                "click SoundManager.PlayEffect 0,0,0 Sound/MidnightGrid", "wait 0.5", "click SoundManager.PlayEffect 0,0,0 Sound/NeonPulse").Replace("\r", ""),
                "= \"Sound/NeonPulse0\"\n= \"\"\n= \"Sound/MidnightGrid1\"\n= \"Sound/NeonPulse2\"");
            // StopSound removes only the named effect object; AllStopSound then removes the rest.
            Has(w.Run("click SoundManager.StopSound Sound/NeonPulse0", "wait 0.2", "show Sound/NeonPulse0", "show Sound/MidnightGrid1"),
                "no object Sound/NeonPulse0", "Sound/MidnightGrid1: active True");
            Has(w.Run("click SoundManager.AllStopSound", "wait 0.2", "show Sound/MidnightGrid1", "show Sound/NeonPulse2"),
                "no object Sound/MidnightGrid1", "no object Sound/NeonPulse2");
            w.Run("click SoundManager.PlayBGM Sound/NeonPulse true", "wait 1");
            // With sound switched off in the settings, an effect is refused and the music volume
            // drops to 0.
            Has(w.Run("click GameUIManager.OnClickSetting", "click SettingPopup.OnClickSound", "click SoundManager.PlayEffect 0,0,0 Sound/NeonPulse"), "= \"\"");
            Assert.Equal(0f, music.volume);
            w.Run("click SoundManager.PlayBGM Sound/MidnightGrid false", "wait 1");
            // Switching sound back on plays the track asked for while muted, at volume 1.
            Has(w.Run("click SettingPopup.OnClickSound", "show"), "music: MidnightGrid");
            Assert.Equal(1f, music.volume);
        }

        [Theory] // One second after the result, review first, else more-games, else interstitial, by play count.
        [InlineData(2, 2, 2, false, false, "review")]
        [InlineData(2, 2, 2, true, false, "moregame")]
        [InlineData(3, 0, 2, false, false, "inter")]
        [InlineData(0, 0, 0, false, false, "")]
        public void ReviewMoreGamesInterstitialByPlayCount(int review, int moreGame, int interad, bool reviewed, bool later, string expected)
        {
            var w = new World().Lobby();
            Ask(review, moreGame, interad);
            World.Game.PlayerData.isReview_ = reviewed;
            World.Game.reviewLater_ = later;
            // All cases start from play count 3. Case two shows a finished review passing the turn
            // to more-games. Case three shows a review interval of 3 not firing here while an
            // interstitial interval of 2 does. Case four shows that 0 switches all three off.
            World.Game.PlayCount_ = 3;
            string shown = End(w.Play(3));
            var got = new System.Collections.Generic.List<string>();
            // Each of the three is looked for separately, so if more than one shows, the joined
            // list no longer matches.
            if (shown.Contains("[GameUIManager/reviewPopup]")) got.Add("review");
            if (shown.Contains("ShowPopup_MoreGame")) got.Add("moregame");
            if (shown.Contains("ShowInterAds")) got.Add("inter");
            Assert.Equal(expected, string.Join(",", got));
        }

        [Fact] // Escape closes more-games before the dialog, then the dialog; pauses and resumes a run; closes the review, then leaves the result; closes a popup; in the lobby asks to quit: no closes, yes quits.
        public void BackKey()
        {
            var w = new World().Lobby();
            // The first Escape opens the quit dialog, and more-games is then opened on top of it,
            // so the second Escape has both open to choose from.
            Has(w.Run("key Escape", "click TORREREN_Helper.ShowPopup_MoreGame", "key Escape", "show"), "Close_MoreGame", "quit the app");
            Assert.DoesNotContain("quit the app", w.Run("key Escape", "show"));
            // During play Escape pauses into the resume popup and state RESUME; a second Escape
            // returns to PLAYING.
            Has(w.Play(3).Run("key Escape", "show"), "[GameUIManager/ResumePopup]");
            Assert.Equal(GameManager.GAME_STATE.RESUME, World.Game.CurrentGameState);
            Assert.DoesNotContain("ResumePopup", w.Run("key Escape", "show"));
            Assert.Equal(GameManager.GAME_STATE.PLAYING, World.Game.CurrentGameState);
            // With review interval 1, the forced result brings up the review prompt over the
            // result popup.
            Ask(1, 0, 0);
            Has(End(w), "[GameUIManager/reviewPopup]");
            string s = w.Run("key Escape", "show");
            Has(s, "[GameUIManager/resultPopup]");
            Assert.DoesNotContain("reviewPopup", s);
            s = w.Run("key Escape", "wait 1.1", "show");
            Has(s, "[GameUIManager/LobbyGroup]");
            Assert.DoesNotContain("resultPopup", s);
            // With the settings popup open, Escape only closes it and does not ask to quit.
            s = w.Run("click GameUIManager.OnClickSetting", "key Escape", "show");
            Assert.DoesNotContain("settingPopup", s);
            Assert.DoesNotContain("quit the app", s);
            Has(w.Run("key Escape", "show"), "quit the app");
            Assert.DoesNotContain("quit the app", w.Run("click SystemPopup.OnClickNoBtn", "show"));
            // No leaves the app running; Yes logs [quit] and sets QuitRequested.
            Assert.False(Host.QuitRequested);
            Has(w.Run("key Escape", "click SystemPopup.OnClickOkAndYesBtn"), "[quit]");
            Assert.True(Host.QuitRequested);
        }
    }
}
