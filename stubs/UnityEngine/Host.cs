// The host's side of the engine stand-in: what the start (start/) and the tests call to play the
// engine's part: a fresh world, scenes and prefabs built in code, frames of 1/60 s, the phone's
// input and the animation events that stand in for animation clips.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Host
    {
        // Set by Application.Quit; the host loop ends on it.
        public static bool QuitRequested;

        // Destroys every object (without running their callbacks), keeps registered scenes and
        // prefabs, clears time, input and what was pending; persistentDataPath null = env
        // NEON_SAVE_DIR, else <program folder>/save. PlayerPrefs are reloaded from there.
        public static void Reset(string persistentDataPath = null)
        {
            Engine.Reset();
            Application.persistentDataPath = persistentDataPath;
            PlayerPrefs.Load();
            QuitRequested = false;
        }

        // Objects `build` creates are the scene's; their Awake/OnEnable run after it returns.
        public static void RegisterScene(string name, Action build) { Engine.scenes[name] = build; }

        // `build` runs on the first Resources.Load of the path, in asset mode: what it creates is
        // never awoken, updated or destroyed; Instantiate makes live clones.
        public static void RegisterPrefab(string path, Func<GameObject> build)
        {
            Engine.prefabs[path] = build;
            Engine.prefabObjs.Remove(path);
        }

        public static void LoadScene(string name) { Engine.LoadNow(name); }

        public static void Step() { Engine.Step(); }

        // Input for the next Step only (the mouse position stays).
        public static void SetTouches(params Touch[] touches) { Input.touches_ = touches ?? new Touch[0]; }
        public static void PressKey(KeyCode key) { Input.keys.Add(key); }

        public static void SetMouse(Vector3 position, bool leftDown)
        {
            Input.mouse = position;
            Input.mouseDown |= leftDown;
        }

        public static void SendApplicationPause(bool paused) { Engine.BroadcastAll("OnApplicationPause", paused); }

        // key: a trigger or state name; for Play(int hash) the hash as text.
        public static void AddAnimationEvent(Animator animator, string key, string method, float delay)
        {
            animator.events.Add(new AnimEvent { key = key, method = method, delay = delay });
        }

        public static IEnumerable<GameObject> AllObjects { get { return Engine.objects.ToArray(); } }

        public static string PathOf(GameObject go)
        {
            string path = go.name;
            for (Transform t = go.transform.parent_; t is not null; t = t.parent_)
            {
                path = t.name + "/" + path;
            }
            return path;
        }
    }
}
