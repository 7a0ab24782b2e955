// Shared by the tests: a fresh world per test, built with the start's own scenes and prefabs and
// driven with the start's own commands; what the game and the commands print is captured.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Start;
using UnityEngine;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public sealed class World
    {
        public readonly string SaveDir;
        readonly StringWriter log = new StringWriter();

        // A new save folder, an empty config folder (the config request fails: defaults) unless
        // one is given, a seeded Random, then the scene (the title, or Samples).
        public World(string scene = "Logo", int seed = 1, string configDir = null, string saveDir = null)
        {
            SaveDir = saveDir ?? Directory.CreateTempSubdirectory("neon-save").FullName;
            Environment.SetEnvironmentVariable("NEON_CONFIG_DIR", configDir ?? Directory.CreateTempSubdirectory("neon-config").FullName);
            Console.SetOut(log);
            Host.Reset(SaveDir);
            Scenes.Register();
            UnityEngine.Random.InitState(seed);
            Host.LoadScene(scene);
        }

        // Runs the start's commands; returns what was printed meanwhile.
        public string Run(params string[] commands)
        {
            int from = log.GetStringBuilder().Length;
            foreach (string command in commands)
            {
                Shell.Execute(command, log);
            }
            return log.ToString().Substring(from);
        }

        public string Log { get { return log.ToString(); } }

        // The title: on a first run both boxes ticked once the title is in (a returning player's
        // save consented, so the title enters by itself), then the lobby.
        public World Lobby()
        {
            Run("wait 6");
            if (!PlayerPrefs.HasKey("AgreePolicy"))
            {
                Run("click LogoManager.OnClickPriacyPolicy", "click LogoManager.OnClickEULA");
            }
            Run("wait 3");
            return this;
        }

        // From the lobby: the start button, then S seconds of the run.
        public World Play(double seconds)
        {
            Run("click GameUIManager.OnClickStart", "wait " + seconds);
            return this;
        }

        public static GameManager Game { get { return GameManager.instance_; } }
        public static GameUIManager Ui { get { return GameUIManager.instance_; } }

        // The active component of that type, as the start's click finds it.
        public static T Find<T>() where T : Component
        {
            return Host.AllObjects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<T>()).First(c => c != null);
        }

        // The live object with that path ("GameUIManager/LobbyGroup/carInfo").
        public static GameObject Obj(string path)
        {
            return Host.AllObjects.First(g => Host.PathOf(g) == path);
        }

        // A private field of one of the game's objects, as its scene holds it.
        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(owner);
        }
    }
}
