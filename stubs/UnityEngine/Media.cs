// Stand-in for the Unity engine's AudioSource (plays for the clip's length in game time), Animator
// (triggers and states; the host's animation events), Camera (main, allCameras, a plain
// perspective projection) and TrailRenderer.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        public bool playOnAwake = true;
        double startedAt_;
        float pausedAt_;
        bool playing_, paused_;

        float Elapsed { get { return paused_ ? pausedAt_ : (float)(Engine.Now - startedAt_); } }

        // True until the clip's length has played (always while looping); false while paused.
        public bool isPlaying { get { return playing_ && clip is not null && (loop || Elapsed < clip.length); } }

        // Seconds into the clip.
        public float time
        {
            get
            {
                if ((!playing_ && !paused_) || clip is null || clip.length <= 0f) return 0f;
                return loop ? Elapsed % clip.length : Math.Min(Elapsed, clip.length);
            }
        }

        // After Pause, Play resumes where it stopped.
        public void Play()
        {
            startedAt_ = paused_ ? Engine.Now - pausedAt_ : Engine.Now;
            paused_ = false;
            playing_ = true;
        }

        public void Pause()
        {
            if (!playing_) return;
            pausedAt_ = Elapsed;
            playing_ = false;
            paused_ = true;
        }

        public void Stop() { playing_ = paused_ = false; }
    }

    // Stands in for a clip's animation event: when the trigger or state `key` starts, `method` is
    // sent to the animator's object `delay` seconds later (Host.AddAnimationEvent).
    [Serializable]
    internal sealed class AnimEvent
    {
        internal string key, method;
        internal float delay;
    }

    public class Animator : Behaviour
    {
        [SerializeField] internal List<AnimEvent> events = new List<AnimEvent>();

        // The last trigger or state asked for (for the host's display and tests).
        [NonSerialized] public string lastState = "";

        public void SetTrigger(string name) { Begin(name); }
        public void Play(string stateName) { Begin(stateName); }
        public void Play(int stateNameHash) { Begin(stateNameHash.ToString()); }

        void Begin(string key)
        {
            // A new state leaves the old clip: its events still pending never fire.
            Engine.timed.RemoveAll(t => t.owner == this);
            lastState = key;
            foreach (AnimEvent e in events.FindAll(e => e.key == key))
            {
                Engine.Schedule(this, e.method, e.delay);
            }
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        // The first active, enabled camera tagged "MainCamera".
        public static Camera main
        {
            get { return Array.Find(allCameras, c => c.go_.tag == "MainCamera"); }
        }

        public static Camera[] allCameras
        {
            get
            {
                var list = new List<Camera>();
                foreach (GameObject go in Engine.objects.FindAll(g => g.activeInHierarchy))
                {
                    list.AddRange(Array.FindAll(go.GetComponents<Camera>(), c => c.enabled));
                }
                return list.ToArray();
            }
        }

        // Looking along +z from the camera's position (its rotation is not used): pixels from the
        // screen's bottom left, z the distance ahead.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 d = position - transform.position;
            float f = Screen.height / 2f / (float)Math.Tan(fieldOfView * Math.PI / 360.0);
            float z = Math.Abs(d.z) < 1e-4f ? 1e-4f : d.z;
            return new Vector3(Screen.width / 2f + d.x * f / z, Screen.height / 2f + d.y * f / z, d.z);
        }
    }

    public class TrailRenderer : Component
    {
        public float time = 5f;
    }
}
