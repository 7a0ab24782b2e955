// Stand-in for DOTween (DG.Tweening): static entry points, enums and the hidden driver object that
// advances every playing tween once a frame by Time.deltaTime.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum LoopType { Restart, Yoyo }

    public enum LogBehaviour { Default, Verbose, ErrorsOnly }

    public static class DOTween
    {
        static DOTweenDriver driver;

        // The arguments (recycling, safe mode, logging) change nothing here.
        public static void Init(bool recycleAllByDefault, bool useSafeMode, LogBehaviour logBehaviour)
        {
        }

        public static Tweener To(Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration)
        {
            return new Tweener(getter, setter, endValue, duration, null);
        }

        public static Sequence Sequence()
        {
            return new Sequence();
        }

        // The driver is made on first use and again after it was destroyed (e.g. by Host.Reset);
        // its tweens go with it.
        internal static List<Tween> Playing
        {
            get
            {
                if (driver == null)
                {
                    GameObject go = new GameObject("[DOTween]");
                    UnityEngine.Object.DontDestroyOnLoad(go);
                    driver = go.AddComponent<DOTweenDriver>();
                }
                return driver.tweens;
            }
        }
    }

    internal sealed class DOTweenDriver : MonoBehaviour
    {
        internal readonly List<Tween> tweens = new List<Tween>();

        void Update()
        {
            // Tweens made during this loop wait for the next frame.
            int n = tweens.Count;
            for (int i = 0; i < n; i++)
            {
                Tween t = tweens[i];
                if (!t.killed)
                {
                    t.elapsed += Time.deltaTime;
                    if (t.Goto(t.elapsed))
                    {
                        t.killed = true;
                    }
                }
            }
            tweens.RemoveAll(t => t.killed);
        }
    }
}
