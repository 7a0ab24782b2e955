// A run and the rules under it.
using System;
using System.Collections.Generic;
using System.Linq;
using BeatDetect;
using UnityEngine;
using UnityEngine.UI;

namespace Tests
{
    /// <summary>
    /// Each test builds its own World and plays it frame by frame through Host.Step, steering the
    /// car with Drive and Pick and reading game state directly or through the "show" command's
    /// text.
    /// </summary>
    public class RunTests
    {
        /// <summary>
        /// What Pick steers toward: Notes collects the next note, Miss stays off it, Fall stays off
        /// a lower road's ramp, and Crash drives into the nearest obstacle.
        /// </summary>
        public enum Aim { Notes, Miss, Fall, Crash }

        /// <summary>
        /// Read through World.Game on every access, so it always refers to the main character of
        /// the World that is current now.
        /// </summary>
        static CharacterObj Car { get { return World.Game.MainChar; } }
        static Vector3 CarAt { get { return Car.transform.position; } }
        /// <summary>
        /// The path is relative to GameUIManager/ingameTop, so a caller passes only the tail, such
        /// as "ScoreText" or "comboAni/comboCounter".
        /// </summary>
        static string UiText(string path) { return World.Obj("GameUIManager/ingameTop/" + path).GetComponent<Text>().text; }
        /// <summary>
        /// Compares the distance between the vectors, not each axis, against 0.01, and puts both
        /// vectors in the failure message.
        /// </summary>
        static void Near(Vector3 want, Vector3 got) { Assert.True((want - got).magnitude < 0.01f, want + " != " + got); }
        /// <summary>
        /// Rounds x divided by the lane width, so x -1.6 with width 1.6 gives -1. Notes and
        /// obstacles use width 1.6, ramps 1.55, and the car itself sits at 1.7 × lane.
        /// </summary>
        static int Lane(GameObject g, float width) { return (int)Math.Round(g.transform.position.x / width); }

        static List<GameObject> Live(string tag)
        {
            // Because && binds tighter than ||, asking for "note" also matches any active object
            // that carries a TerrainObject, whatever its tag. Results run from the lowest z to the
            // highest, so the first entry is the nearest.
            return Host.AllObjects.Where(g => g.activeInHierarchy && (g.tag == tag || tag == "note" && g.GetComponent<TerrainObject>() != null))
                .OrderBy(g => g.transform.position.z).ToList();
        }

        static T[] Roads<T>(Func<TerrainBlock, bool> which, Func<TerrainBlock, T> f)
        {
            // Ordered by ObjectPosition, so index 0 is the block that starts earliest on the road.
            return Host.AllObjects.Select(g => g.GetComponent<TerrainBlock>()).Where(b => b != null && which(b)).OrderBy(b => b.ObjectPosition).Select(f).ToArray();
        }

        // The lane a player would take: a lower road's ramp (or not, to fall), else the next note
        // (or not, to miss) clear of obstacles (or into the next obstacle, to crash).
        static int Pick(Aim aim)
        {
            // One snapshot of the car's z serves every distance test below, so all of them measure
            // from the same frame.
            float z = CarAt.z;
            // |z' - z - 18| < 21 keeps objects from 3 behind the car to 39 ahead, ordered nearest
            // first.
            var near = Host.AllObjects.Where(g => Math.Abs(g.transform.position.z - z - 18) < 21 && g.activeInHierarchy).OrderBy(g => g.transform.position.z).ToList();
            // Only obstacles from 1.5 behind to 15 ahead count as blocking, each turned into its
            // lane index.
            var blocks = near.Where(g => g.tag == "OBSTACLES01" && g.transform.position.z > z - 1.5f && g.transform.position.z < z + 15).Select(g => Lane(g, 1.6f)).ToList();
            // Crash takes the nearest obstacle's lane at once and ignores ramps and notes.
            if (aim == Aim.Crash && blocks.Count > 0)
            {
                return blocks[0];
            }
            GameObject ramp = near.FirstOrDefault(g => g.tag == "SCHANZE");
            GameObject note = near.FirstOrDefault(g => g.transform.position.z > z + 1 && g.GetComponent<TerrainObject>() != null);
            // A ramp's lane outranks a note's, because missing a lower road's ramp ends the run.
            // With neither in view the target is the centre lane 0.
            int lane = ramp != null ? Lane(ramp, 1.55f) : note != null ? Lane(note, 1.6f) : 0, at = Car.CurrentLine;
            // Miss only avoids a note: when a ramp is in view the car still takes it. Fall with no
            // ramp in view behaves like Notes.
            bool skip = aim == Aim.Fall && ramp != null || aim == Aim.Miss && ramp == null;
            // Candidates in order of preference are the target, the current lane, the centre, left
            // and right. A lane is dropped if it is blocked, if it is the target that should be
            // skipped, or if it lies across the road (l × at = -1) while the centre is blocked,
            // since the car crosses lane 0 on the way. Example: at -1, target 1, blocks [0] leaves
            // -1, so the car stays. If every lane is dropped, the car stays where it is.
            return new[] { lane, at, 0, -1, 1 }.Where(l => aim == Aim.Crash || !blocks.Contains(l) && (!skip || l != lane) && (l * at != -1 || !blocks.Contains(0)))
                .DefaultIfEmpty(at).First();
        }

        // Plays frames for s seconds (or until `stop`), steering with the buttons' CarMove.
        static void Drive(double s, Aim aim = Aim.Notes, Func<bool> stop = null)
        {
            // At 60 frames a second, 15 s gives 900 steps. stop runs before every step, so the
            // tests also use it to sample state each frame, and it sees the state the previous
            // step left.
            for (int i = (int)Math.Round(s * 60); i > 0 && (stop == null || !stop()); i--)
            {
                // Outside play (loading, result) the car is not steered.
                int lane = Car.IsPlaying ? Pick(aim) : Car.CurrentLine;
                if (lane != Car.CurrentLine)
                {
                    // true moves one lane toward -1. Pick runs again on the next frame, so a
                    // target two lanes away takes two moves.
                    Car.CarMove(lane < Car.CurrentLine);
                }
                Host.Step();
            }
        }

        // Seed 1: the road, songs and spawns the tests below rely on.
        static World Run(double seconds = 2)
        {
            // Seed 1 fixes the layout, songs and spawns; the tests below rely on what this seed
            // produces.
            return new World(seed: 1).Lobby().Play(seconds);
        }

        // Speed 20 (+0.7 a later song, at most 25); swipes with the controller off, its buttons with it on; the camera follows.
        [Fact]
        public void Driving()
        {
            var w = Run();
            float z = CarAt.z;
            w.Run("wait 1");
            Assert.Equal(20f, Car.BoatVelocity);
            // At speed 20, one second of waiting moves the car 20 along z.
            Assert.Equal(z + 20f, CarAt.z, 0.01f);
            // A swipe with the controller off changes lanes, and lane -1 lands at x -1.7.
            Assert.Contains(" lane -1", w.Run("swipe left", "wait 2", "show"));
            Assert.Equal(-1.7f, CarAt.x);
            Vector3 cam = Camera.main.transform.position, local = Car.transform.localPosition;
            // The camera keeps x 3.8 and stays 12.25 above and 8 behind the car's local position.
            Near(new Vector3(3.8f, local.y + 12.25f, local.z - 8f), cam);

            // Goes home, switches the controller on in the settings, closes them and starts a new
            // run.
            w.Run("key Escape", "click GameUIManager.OnClickHome", "wait 2", "click GameUIManager.OnClickSetting", "click SettingPopup.OnClickController",
                "click GameUIManager.OnClickBackground", "click GameUIManager.OnClickStart", "wait 2.5");
            Assert.Contains("[GameUIManager/ingameTop/controllerObject]", w.Run("show"));
            w.Run("swipe right", "wait 0.5");
            // With the controller on, the swipe is ignored and the car stays in lane 0.
            Assert.Equal(0, Car.CurrentLine);
            w.Run("click GameUIManager.OnClickRightCar", "wait 0.5");
            Assert.Equal(new Vector2(1, 1.7f), new Vector2(Car.CurrentLine, CarAt.x));

            Car.BoatSpeedUP(0.7f);
            Assert.Equal(20.7f, Car.BoatVelocity, 0.001f);
            for (int i = 0; i < 8; i++)
            {
                Car.BoatSpeedUP(0.7f);
            }
            // Nine boosts of 0.7 would give 26.3, but the speed is held at 25.
            Assert.Equal(25f, Car.BoatVelocity);
        }

        // Roads in turn recycled ahead with a ramp on each lower road; the ramp lifts the car; missing it ends the run.
        [Fact]
        public void Road()
        {
            var w = Run();
            // The furthest road start at the beginning, used later to prove that roads were moved
            // forward.
            float firstEnd = Roads(b => b.RoadAttribute != TerrainBlock.ROAD_ATTRIBUTE.BOTTOM_BACKGROUND, b => b.ObjectPosition).Max();
            var ys = new List<float>();
            // The stop callback only records the car's height each frame and never ends the drive.
            Drive(15, stop: () => { ys.Add(CarAt.y); return false; });
            Assert.Equal(GameManager.GAME_STATE.PLAYING, World.Game.CurrentGameState);
            // The first frame at y -4.5 is the first one on a lower road. A later y above 1 shows
            // that the ramp carried the car up.
            int low = ys.FindIndex(y => Math.Abs(y + 4.5f) < 0.01f);
            Assert.True(low > 0 && ys.Skip(low).Any(y => y > 1f), "the ramp lifts the car");

            var roads = Roads(b => b.RoadAttribute != TerrainBlock.ROAD_ATTRIBUTE.BOTTOM_BACKGROUND, b => b);
            Assert.True(roads.Max(b => b.ObjectPosition) > firstEnd);
            for (int i = 0; i < roads.Length; i++)
            {
                TerrainBlock b = roads[i];
                // Every road still reaches past the car and is 102 to 202 long.
                Assert.True(b.ObjectPosition + b.ObjectDistance >= CarAt.z && b.ObjectDistance >= 102 && b.ObjectDistance <= 202);
                // Compares each road with the next one, wrapping from the fourth back to the
                // first, so upper and lower roads alternate all the way round.
                Assert.NotEqual(roads[(i + 1) % 4].RoadAttribute, b.RoadAttribute);
                if (i > 0)
                {
                    // Each road starts 4.5 after the previous one ends. That 4.5 is the gap the
                    // car falls into.
                    Assert.Equal(roads[i - 1].ObjectPosition + roads[i - 1].ObjectDistance + 4.5f, b.ObjectPosition, 0.01f);
                }
                if (b.RoadAttribute == TerrainBlock.ROAD_ATTRIBUTE.BOTTOM_ROAD)
                {
                    Transform ramp = World.Field<GameObject>(b, "schanzeObj_").transform;
                    Assert.Contains(b.SchanzeLine, new[] { -1, 0, 1 });
                    // The ramp stands at 1.55 × its lane, at the lower road's height -4.5, and 2
                    // before the road's end.
                    Near(new Vector3(1.55f * b.SchanzeLine, -4.5f, b.ObjectPosition + b.ObjectDistance - 2), ramp.position);
                }
            }
            Assert.All(Roads(b => b.RoadAttribute == TerrainBlock.ROAD_ATTRIBUTE.BOTTOM_BACKGROUND, b => b.ObjectPosition),
                z => Assert.True(z >= (int)(CarAt.z / 60) * 60));

            Drive(30, Aim.Fall, () => World.Game.CurrentGameState == GameManager.GAME_STATE.RESULT);
            // Skipping the ramp leaves the car below the roads, between y -7.5 and -7, when the
            // result comes.
            Assert.InRange(CarAt.y, -7.5f, -7f);
            Assert.Contains("Gameover_Reason GameoverReason Fail", w.Log);
            Assert.Contains("[GameUIManager/resultPopup]", w.Run("show"));
        }

        // Beat-data notes 75 ahead in lanes; pickups add combo, score, HP; 10 combo effects; a miss; beats; achievements.
        [Fact]
        public void NotesAndCombo()
        {
            var w = Run();
            // A beat's z is its time × 20 (the start speed) plus AddPlayDistance: a beat at 1.5 s
            // lands 30 past that offset.
            var beats = Resources.Load<StageNodeData>("NoteData/" + World.Game.SelectMusicName).NodeInfos.Select(n => n.Time * 20f + World.Game.AddPlayDistance);
            var notes = Live("note");
            // Notes reach 65 to 75 past a point 4 behind the car.
            Assert.InRange(notes.Last().transform.position.z - (CarAt.z - 4), 65f, 75f);
            Assert.All(notes, g => Assert.True(Math.Abs(g.transform.position.x - 1.6f * Lane(g, 1.6f)) < 0.01f && beats.Any(b => Math.Abs(b - g.transform.position.z) < 0.01f)));

            var gains = new List<float>();
            int score = 0;
            float hp = 0, tick = 0;
            Drive(15, Aim.Notes, () =>
            {
                // A gain is counted only when the count grew by exactly one and fTime_ did not
                // change in that frame, so no drain tick is mixed into the HP change.
                if (World.Ui.GetObjectCount == score + 1 && World.Field<float>(World.Ui, "fTime_") == tick)
                {
                    gains.Add(Car.CurrentHitPoint - hp);
                }
                score = World.Ui.GetObjectCount;
                hp = Car.CurrentHitPoint;
                tick = World.Field<float>(World.Ui, "fTime_");
                // Stops as soon as 12 notes are collected, which is what the counter and score
                // checks below expect.
                return score >= 12;
            });
            Assert.Equal("12", UiText("comboAni/comboCounter"));
            Assert.Equal("12", UiText("ScoreText"));
            // At least 10 clean pickups were seen, and each one raised HP.
            Assert.True(gains.Count >= 10 && gains.All(g => g > 0));
            // The first background block's right beat animator, which shows NormalBit while a
            // combo runs.
            var beat = World.Field<Animator>(Roads(b => b.RoadAttribute == TerrainBlock.ROAD_ATTRIBUTE.BOTTOM_BACKGROUND, b => b)[0], "bitRightAnimator_");
            Assert.Equal("NormalBit", beat.lastState);

            w.Run("wait 0.5");
            Assert.True(Camera.main.GetComponent<UnityStandardAssets.ImageEffects.BloomOptimized>().intensity > 0.5f);
            Assert.Equal(0.4f, World.Field<TrailRenderer[]>(Car, "carTrail_")[2].time, 0.001f);
            // A combo of 10 or more turns on bloom above 0.5, lengthens the third car trail to 0.4
            // and shows ComboBonusStart.
            Assert.Contains("[GameUIManager/ingameTop/ComboBonusStart]", w.Run("show"));

            float drop = 0;
            Drive(5, Aim.Miss, () =>
            {
                // Holds the HP change of the last frame only, so it is the miss's own cost once
                // the combo falls to 0.
                drop = Car.CurrentHitPoint - hp;
                hp = Car.CurrentHitPoint;
                return World.Field<int>(World.Ui, "ComboCnt_") == 0;
            });
            Assert.Equal(-0.5f, drop, 0.001f);
            Assert.Equal("NormalIdle", beat.lastState);
            Assert.Equal(0.3f, World.Field<TrailRenderer[]>(Car, "carTrail_")[2].time, 0.001f);

            // The miss reset the combo, so adding 50 reaches exactly 50 and reports only that
            // achievement.
            World.Ui.SetCombo(50);
            Assert.Contains("GPGS_AGC_UnlockAchievement YOUR_ACHIEVEMENT_COMBO_50_ID", w.Log);
            Assert.DoesNotContain("COMBO_100_ID", w.Log);
            TORREREN_Helper.Instance.GPGS_SignOut();
            // After signing out, the second 50 brings the combo to 100, but no 100 achievement is
            // reported.
            World.Ui.SetCombo(50);
            Assert.DoesNotContain("COMBO_100_ID", w.Log);
        }

        // Spawned 60 ahead in a lane, sliding closer; a crash costs the combo and 32.5 HP and vibrates only when vibration is on.
        [Fact]
        public void Obstacles()
        {
            var w = Run();
            GameObject block = null;
            // The assignment inside the callback keeps the first obstacle found, ordered nearest
            // first.
            Drive(5, stop: () => (block = Live("OBSTACLES01").FirstOrDefault()) != null);
            Assert.InRange(block.transform.position.z - CarAt.z, 59.69f, 59.86f);
            Assert.True(Math.Abs(block.transform.position.x - 1.6f * Lane(block, 1.6f)) < 0.01f);
            float z = block.transform.position.z;
            w.Run("wait 0.02");
            // In 0.02 s the obstacle itself moves 0.149 to 0.301 toward the car, on top of the
            // car's own motion.
            Assert.InRange(z - block.transform.position.z, 0.149f, 0.301f);

            // Collects three notes first, so that a crash has a combo to cost.
            Drive(5, stop: () => World.Ui.GetObjectCount >= 3);
            float hp = 0;
            // A drop of more than 30 since the previous frame counts as a crash. hp is shared with
            // the callback and updated on every call.
            Func<bool> crashed = () => { float was = hp; hp = Car.CurrentHitPoint; return was - hp > 30; };
            hp = Car.CurrentHitPoint;
            Drive(30, Aim.Crash, crashed);
            Assert.Equal(0, World.Field<int>(World.Ui, "ComboCnt_"));
            // The crash's cost waits as pending HP and has only started to move in, so AddHitPoint
            // is still close to -32.5.
            Assert.InRange(Car.AddHitPoint, -32.5f, -31.5f);
            // Two pieces after splitting means "[vibrate]" was logged exactly once.
            Assert.Equal(2, w.Log.Split("[vibrate]").Length);
            World.Game.PlayerData.vibration_ = false;
            hp = Car.CurrentHitPoint;
            Drive(30, Aim.Crash, crashed);
            Assert.Equal(GameManager.GAME_STATE.PLAYING, World.Game.CurrentGameState);
            // The second crash, with vibration off, adds no vibrate line, and HP is still above 0.
            Assert.Equal(2, w.Log.Split("[vibrate]").Length);
        }

        // A drain tick (before any note is reached) takes 0.05 × notes; the bar's colours and low panel; 0 ends the run.
        [Fact]
        public void HP()
        {
            // No seed and no Play: the run is started by the Start button, so the first drain
            // ticks come before any note is reached.
            var w = new World().Lobby();
            w.Run("click GameUIManager.OnClickStart");
            int ticks = 0;
            float tick = World.Field<float>(World.Ui, "fTime_");
            while (ticks < 2)
            {
                int notes = TerrainManager.instance_.NoteCount;
                float hp = Car.CurrentHitPoint;
                Host.Step();
                // Counts changes of fTime_ as drain ticks and checks the second one. NoteCount and
                // HP are read before the step, so with 10 notes the tick takes 0.5.
                if (World.Field<float>(World.Ui, "fTime_") != tick && ++ticks == 2)
                {
                    Assert.True(notes > 3);
                    Assert.Equal(hp - 0.05f * notes, Car.CurrentHitPoint, 0.0001f);
                }
                tick = World.Field<float>(World.Ui, "fTime_");
            }

            Text percent = World.Obj("GameUIManager/ingameTop/hpbarUI/hpPercent").GetComponent<Text>();
            var colours = World.Field<Color[]>(World.Obj("GameUIManager/ingameTop/hpbarUI").GetComponent<HPGagebar>(), "staticColor_");
            // Each drop is followed by a 6 s drive so that the pending change has moved into HP
            // before the bar is read.
            World.Game.CharacterHPDrop(-45f);
            Drive(6);
            Assert.InRange(int.Parse(percent.text), 31, 60);
            // From 31 to 60 % the text takes the second static colour and the low panel stays
            // hidden.
            Assert.Equal(colours[1], percent.color);
            Assert.DoesNotContain("hpLowPanel", w.Run("show"));
            World.Game.CharacterHPDrop(-30f);
            Drive(6);
            Assert.InRange(int.Parse(percent.text), 1, 30);
            // From 1 to 30 % it takes the third colour and the low panel shows.
            Assert.Equal(colours[2], percent.color);
            Assert.Contains("[GameUIManager/ingameTop/hpbarUI/hpLowPanel]", w.Run("show"));

            World.Game.CharacterHPDrop(-50f);
            Drive(5, stop: () => World.Game.CurrentGameState == GameManager.GAME_STATE.RESULT);
            Assert.Contains("Gameover_Reason GameoverReason Zero", w.Log);
            Assert.Contains("[GameUIManager/resultPopup]", w.Run("show"));
        }

        // The next song loads once the song's length has passed, faster; obstacles flagged double from the third.
        [Fact]
        public void NextSong()
        {
            var w = Run();
            var played = new List<float>();
            float start = World.Game.MusicPlayTime;
            string song = World.Game.SelectMusicName;
            Drive(40, stop: () =>
            {
                // When a song change starts, records how far the time since the song began has
                // gone past that song's full length. start and song are updated every frame, so
                // they still hold the finished song.
                if (World.Game.CurrentGameState == GameManager.GAME_STATE.LOADING && played.Count < TerrainManager.instance_.MusicCount - 1)
                {
                    played.Add(Time.time - start - SoundManager.s_Inst.GetSoundTotalLength("Sound/" + song));
                }
                start = World.Game.MusicPlayTime;
                song = World.Game.SelectMusicName;
                // Stops once the second song is playing.
                return TerrainManager.instance_.MusicCount == 2 && World.Game.CurrentGameState == GameManager.GAME_STATE.PLAYING;
            });
            // Exactly one change, which came within 0.02 s of the song's end.
            Assert.InRange(played.Single(), 0f, 0.02f);
            Assert.Contains("music: " + World.Game.SelectMusicName + " 0.0 s", w.Run("show"));
            // The second song raises the speed from 20 to 20.7.
            Assert.Equal(20.7f, World.Game.CharVelocity, 0.001f);
            Assert.False(TerrainManager.instance_.crashObjectDouble_);
            w.Run("wait 3");
            Assert.Equal(World.Game.SelectMusicName, UiText("musicNameGroup/musicTitle"));
            Assert.NotEmpty(Live("note"));

            // The third song raises the speed again to 21.4 and sets the double flag on obstacles.
            Drive(40, stop: () => TerrainManager.instance_.MusicCount == 3);
            Assert.Equal(21.4f, World.Game.CharVelocity, 0.001f);
            Assert.True(TerrainManager.instance_.crashObjectDouble_);
        }

        // Escape and the app's pause: popup, music paused, car and obstacles frozen; resume goes on; home goes to the lobby.
        [Fact]
        public void Pause()
        {
            var w = Run();
            Drive(10, stop: () => Live("OBSTACLES01").Count > 0);
            // The car's position and every obstacle's position in one string; two equal strings
            // mean that nothing moved.
            Func<string> frozen = () => CarAt + string.Join(" ", Live("OBSTACLES01").Select(g => g.transform.position));
            string shown = w.Run("key Escape", "show"), at = frozen();
            Assert.Contains("[GameUIManager/ResumePopup]", shown);
            Assert.DoesNotContain("music:", shown);
            // A whole second passes while paused and nothing may move.
            w.Run("wait 1");
            Assert.Equal(at, frozen());

            shown = w.Run("click GameUIManager.OnClickResume", "wait 0.5", "show");
            Assert.DoesNotContain("ResumePopup", shown);
            Assert.Contains("music:", shown);
            Assert.NotEqual(at, frozen());

            // "pause" stands for the app being paused, and it opens the same popup as Escape.
            Assert.Contains("[GameUIManager/ResumePopup]", w.Run("pause", "show"));
            shown = w.Run("click GameUIManager.OnClickHome", "wait 1.5", "show");
            Assert.Contains("[GameUIManager/LobbyGroup]", shown);
            Assert.DoesNotContain("ResumePopup", shown);
            // Going home from the popup leaves the game in READY.
            Assert.Equal(GameManager.GAME_STATE.READY, World.Game.CurrentGameState);
        }

        // Lanes -1..1 only; the car slides at its speed and snaps to 1.7 × lane; a move is ignored while one runs.
        [Fact]
        public void LaneLimitsAndMotion()
        {
            var w = Run();
            Car.CarMove(true);
            // The opposite move in the same frame is ignored, because a move is already under way.
            Car.CarMove(false);
            w.Run("wait 0.02");
            // After one frame of 1/60 s at speed 20 the car is 20/60 to the left.
            Assert.Equal(new Vector2(-1, -20f / 60), new Vector2(Car.CurrentLine, CarAt.x));
            w.Run("wait 0.2");
            Assert.Equal(-1.7f, CarAt.x);
            // TurnAniEvent(true) returns false in lane -1.
            Assert.False(Car.TurnAniEvent(true));
            // A further left move at lane -1 leaves both the lane and x unchanged.
            Car.CarMove(true);
            w.Run("wait 0.2");
            Assert.Equal(new Vector2(-1, -1.7f), new Vector2(Car.CurrentLine, CarAt.x));
            Car.CarMove(false);
            w.Run("wait 0.2");
            Assert.Equal(new Vector2(0, 0), new Vector2(Car.CurrentLine, CarAt.x));
            Car.CarMove(false);
            w.Run("wait 0.2");
            Car.CarMove(false);
            w.Run("wait 0.2");
            Assert.Equal(new Vector2(1, 1.7f), new Vector2(Car.CurrentLine, CarAt.x));
            // TurnAniEvent(false) returns false in lane 1.
            Assert.False(Car.TurnAniEvent(false));
        }

        // A change is pending and moves in by deltaTime × |pending| a frame; at maximum HP it is dropped; 0 ends the run.
        [Fact]
        public void HPPendingAndBounds()
        {
            var w = Run();
            World.Game.CharacterHPDrop(10f);
            Car.CharacterUpdate();
            // +10 at the maximum of 100 is dropped, so nothing is pending.
            Assert.Equal(new Vector2(100f, 0f), new Vector2(Car.HitPoint, Car.AddHitPoint));

            World.Game.CharacterHPDrop(-10f);
            Assert.Equal(new Vector2(100f, -10f), new Vector2(Car.HitPoint, Car.AddHitPoint));
            Car.CharacterUpdate();
            // One update at deltaTime 1/60 moves 10/60 of the pending 10 into HP.
            Assert.Equal(new Vector2(100f - 10f / 60, -10f + 10f / 60), new Vector2(Car.HitPoint, Car.AddHitPoint));
            // 600 more updates leave the change fully applied, at 90 within 0.01.
            for (int i = 0; i < 600; i++)
            {
                Car.CharacterUpdate();
            }
            Assert.Equal(90f, Car.HitPoint, 0.01f);
            Assert.DoesNotContain("Zero", w.Log);

            // -200 is far more than the HP left, so once it has moved in, HP reaches 0 and the run
            // ends with reason Zero.
            World.Game.CharacterHPDrop(-200f);
            w.Run("wait 1");
            Assert.Equal(GameManager.GAME_STATE.RESULT, World.Game.CurrentGameState);
            Assert.Contains("Gameover_Reason GameoverReason Zero", w.Log);
        }

        // Beats under 0.1 s after the previous raw beat are dropped (1.05, 1.12, 1.59).
        [Fact]
        public void NoteSpacing()
        {
            var w = new World().Lobby();
            // Both songs get the same beats, whichever of them the run plays.
            var songs = new[] { "NeonPulse", "MidnightGrid" }.Select(n => Resources.Load<StageNodeData>("NoteData/" + n)).ToArray();
            // The original lists are restored in the finally block, so the edited beats do not
            // outlive this test.
            var kept = songs.Select(d => d.NodeInfos).ToArray();
            try
            {
                foreach (StageNodeData d in songs)
                {
                    // 1.05 is 0.05 after 1 and 1.12 is 0.07 after the raw beat 1.05, so both drop,
                    // although 1.12 is 0.12 after the kept 1. 1.59 is 0.09 after 1.5. What is kept
                    // is 1, 1.5 and 2, which at × 20 give 20, 30 and 40.
                    d.NodeInfos = new[] { 1f, 1.05f, 1.12f, 1.5f, 1.59f, 2f }.Select(t => new StageNodeData.NodeInfo(1, t)).ToList();
                }
                w.Play(1.5);
                var notes = Live("note").Select(g => g.transform.position.z - World.Game.AddPlayDistance);
                Assert.Equal(new[] { 20f, 30f, 40f }, notes.Select(z => (float)Math.Round(z, 2)));
            }
            finally
            {
                for (int i = 0; i < songs.Length; i++)
                {
                    songs[i].NodeInfos = kept[i];
                }
            }
        }

        // 0 on an upper road, 1 on a lower one, -1 in a gap and within 3 of a road's ends.
        [Fact]
        public void RoadHeightAndGaps()
        {
            new World().Lobby();
            TerrainManager t = TerrainManager.instance_;
            foreach (TerrainBlock b in Roads(b => b.RoadAttribute != TerrainBlock.ROAD_ATTRIBUTE.BOTTOM_BACKGROUND, b => b))
            {
                float s = b.ObjectPosition, e = s + b.ObjectDistance;
                int road = b.RoadAttribute == TerrainBlock.ROAD_ATTRIBUTE.UPPER_ROAD ? 0 : 1;
                // s+2 and e-2 lie within 3 of a road's ends, e+2.5 lies in the 4.5 gap, and s+4,
                // s+50 and e-4 lie on the road.
                Assert.Equal(new[] { -1, road, road, road, -1, -1 }, new[] { s + 2, s + 4, s + 50, e - 4, e - 2, e + 2.5f }.Select(t.TerrainObjectYAxis));
            }
        }

        // From lane -1 the magnet pulls the note in lane 0, not those in its own lane or the opposite outer lane.
        [Fact]
        public void MagnetLanes()
        {
            var w = Run();
            Car.CarMove(true);
            w.Run("wait 0.2");
            // Three notes from the pool that are not in use, placed by hand so that the field
            // holds only these.
            var pool = Host.AllObjects.Select(g => g.GetComponent<TerrainObject>()).Where(n => n != null && !n.IsUse).Take(3).ToArray();
            for (int i = 0; i < 3; i++)
            {
                // Puts them in lanes -1, 0 and 1, 6 ahead of the car at its height.
                pool[i].VisibleObject(new Vector3(1.6f * (i - 1), CarAt.y, CarAt.z + 6));
            }
            // Tops the combo up to exactly 50, which switches on the magnet.
            World.Ui.SetCombo(50 - World.Field<int>(World.Ui, "ComboCnt_"));
            w.Run("wait 0.3");
            Assert.Equal(new[] { false, true, false }, pool.Select(n => World.Field<bool>(n, "isCharFollow_")));
        }

        // A reset after 10 combo or more adds 14 % of it to the score; each 50 combo switches the magnet on for 3.5 s.
        [Fact]
        public void ComboBonusAndMagnet()
        {
            var w = new World().Lobby();
            GameUIManager ui = World.Ui;
            // Adds n to the combo one at a time, resets it, waits and returns the score text.
            Func<int, string> combo = n =>
            {
                for (int i = 0; i < n; i++)
                {
                    ui.SetCombo(1);
                }
                ui.ComboCountReset(0f);
                w.Run("wait 0.1");
                return UiText("ScoreText");
            };
            // A reset below 10 combo adds nothing, so nine pickups give a score of 9 and no bonus.
            Assert.Equal("9", combo(9));
            Assert.False(World.Obj("GameUIManager/ingameTop/ScoreBonusObj").activeSelf);
            for (int i = 1; i <= 100; i++)
            {
                ui.SetCombo(1);
                // The magnet comes on with the 50th combo and stays on up to 100.
                Assert.Equal(i >= 50, World.Game.CharacterIsMagnetic);
            }
            w.Run("wait 3.3");
            Assert.True(World.Game.CharacterIsMagnetic && World.Obj("GameUIManager/ingameTop/magneticUI").activeSelf);
            w.Run("wait 0.3");
            // Still on at 3.3 s and off at 3.6 s, so it lasts 3.5 s.
            Assert.False(World.Game.CharacterIsMagnetic || World.Obj("GameUIManager/ingameTop/magneticUI").activeSelf);
            // 9 earlier + 100 combo + 14 % of 100 = 123.
            Assert.Equal("123", combo(0));
            Assert.Equal("+14", UiText("ScoreBonusObj/ScoreBonusText"));
            // Home with 10 combo running: the new score stays 0.
            ui.SetCombo(10);
            // Going to READY with 10 combo running starts a new score at 0 and does not carry the
            // bonus.
            World.Game.CurrentState(GameManager.GAME_STATE.READY);
            w.Run("wait 0.1");
            Assert.Equal("0", UiText("ScoreText"));
        }

        // Spawns 40 to 60 apart at first; every 500 units the spacing shrinks by 3 to 7, not under 10.
        [Fact]
        public void ObstacleSpacingByStage()
        {
            new World().Lobby();
            var rbs = World.Find<RandomBulletSystem>();
            Func<float, float> stage = z =>
            {
                // Moves the spawner as if the car were at z and returns the current spacing stage.
                rbs.BulletSystemUpdate(new Vector3(0, 0, z));
                return World.Field<float>(rbs, "currentStage_");
            };
            Assert.Equal(40f, stage(60f));
            float next = World.Field<float>(rbs, "visibleDistance_");
            stage(next + 0.1f);
            // The next spawn is placed 40 to 60 beyond the previous one.
            Assert.InRange(World.Field<float>(rbs, "visibleDistance_") - next, 40f, 60f);
            Assert.Equal(40f, stage(500f));
            float first = stage(500.5f);
            // Just past 500 the stage falls by 3 to 7, from 40 to 33 to 37.
            Assert.InRange(first, 33f, 37f);
            // It holds until the next 500 mark is crossed.
            Assert.Equal(first, stage(1000f));
            Assert.InRange(first - stage(1000.5f), 3f, 7f);
            for (int i = 0; i < 12; i++)
            {
                // Repeated calls at 9000 step the stage down toward its floor; the test relies on
                // twelve being enough to reach 10.
                stage(9000f);
            }
            Assert.Equal(10f, stage(9000f));
        }
    }
}
