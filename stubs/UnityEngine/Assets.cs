// Stand-in for the Unity engine's assets and Resources.Load: prefabs the host registered, and
// files under the Resources folder next to the program (.json/.xml/.txt as TextAsset, .wav as
// AudioClip, .json as a ScriptableObject of the asked type). Null when nothing is there.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class TextAsset : Object
    {
        public TextAsset() : this("") { }
        public TextAsset(string text) { this.text = text; }

        public string text { get; }
    }

    public class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly JsonSerializerOptions json = new JsonSerializerOptions { IncludeFields = true, PropertyNameCaseInsensitive = true };
        /// <summary>
        /// Unity also loads .bytes, .csv, .html, .yaml and other text files as TextAsset; here only
        /// these three extensions do, and any other file loads as null.
        /// </summary>
        static readonly string[] textExts = { ".json", ".xml", ".txt" };

        public static Object Load(string path) { return Load<Object>(path); }

        // T may be a component type: the registered prefab's component.
        public static T Load<T>(string path) where T : Object
        {
            if (Engine.prefabs.ContainsKey(path))
            {
                GameObject go = Engine.Prefab(path);
                return typeof(Component).IsAssignableFrom(typeof(T)) ? go.GetComponent<T>() : go as T;
            }
            string key = path + "|" + typeof(T).FullName;
            if (!cache.TryGetValue(key, out Object found))
            {
                foreach (string file in Locate(path))
                {
                    if (Read(file, typeof(T)) is T t)
                    {
                        cache[key] = found = t;
                        break;
                    }
                }
            }
            return found as T;
        }

        // Files named like the path's last part (any extension, case ignored as the engine does).
        static IEnumerable<string> Locate(string path)
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources");
            string[] parts = path.Split('/');
            for (int i = 0; i < parts.Length - 1 && dir != null; i++)
            {
                dir = Directory.Exists(dir)
                    ? Directory.GetDirectories(dir).FirstOrDefault(d => string.Equals(Path.GetFileName(d), parts[i], StringComparison.OrdinalIgnoreCase))
                    : null;
            }
            string last = parts[parts.Length - 1];
            if (dir == null || last.Length == 0 || !Directory.Exists(dir)) return Enumerable.Empty<string>();
            return Directory.GetFiles(dir).Where(f => string.Equals(Path.GetFileNameWithoutExtension(f), last, StringComparison.OrdinalIgnoreCase)).OrderBy(f => f);
        }

        static Object Read(string file, Type type)
        {
            string ext = Path.GetExtension(file).ToLowerInvariant();
            string name = Path.GetFileNameWithoutExtension(file);
            if (ext == ".wav") return new AudioClip { name = name, length = WavLength(file) };
            // Unity loads a ScriptableObject only from its own asset files, never from .json. Here
            // a new instance of the asked type is filled from the JSON, with fields matched
            // without regard to case.
            if (ext == ".json" && typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract && type != typeof(ScriptableObject))
            {
                var so = (ScriptableObject)JsonSerializer.Deserialize(File.ReadAllText(file), type, json);
                Engine.InitFields(so);
                so.name = name;
                return so;
            }
            return textExts.Contains(ext) ? new TextAsset(File.ReadAllText(file)) { name = name } : null;
        }

        // Seconds = data chunk size / byte rate, read from the RIFF header.
        static float WavLength(string file)
        {
            using var r = new BinaryReader(File.OpenRead(file));
            r.ReadBytes(12);
            int byteRate = 0;
            while (r.BaseStream.Position + 8 <= r.BaseStream.Length)
            {
                string id = Encoding.ASCII.GetString(r.ReadBytes(4));
                uint size = r.ReadUInt32();
                if (id == "data") return byteRate > 0 ? (float)((double)size / byteRate) : 0f;
                long next = r.BaseStream.Position + size + (size & 1);
                if (id == "fmt ")
                {
                    r.ReadBytes(8);
                    byteRate = r.ReadInt32();
                }
                r.BaseStream.Position = next;
            }
            return 0f;
        }
    }
}
