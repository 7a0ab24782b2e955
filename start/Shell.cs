// The start's commands: one line each plays the engine's part for the phone (frames, buttons, keys,
// touches, the app going to the background) or prints what the screen shows.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Start
{
    public static class Shell
    {
        /// <summary>
        /// This text is printed for any line that matches no case, including a known verb whose
        /// arguments fail its `when` test (for example "wait abc" or "swipe up").
        /// </summary>
        public const string Usage = "usage: wait S | click Type.Method [args] | key NAME | swipe left|right | mouse X Y [click] | pause | resume | show [NAME] | scene Logo|Samples | quit";
        /// <summary>
        /// Numbers are read and printed with the invariant culture, so "0.5" always uses a dot,
        /// whatever the machine's locale.
        /// </summary>
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        // Runs one command, writing what it prints to `output`; false once the game is to end
        // (quit or Application.Quit).
        public static bool Execute(string line, TextWriter output)
        {
            // Splits the line into words, and a double-quoted run counts as one word without its
            // quotes: click A.B "x y" 3 gives click, A.B, x y and 3.
            string[] a = Regex.Matches(line, "\"([^\"]*)\"|(\\S+)").Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value).ToArray();
            // The wait and mouse cases share x and y as out targets of their TryParse guards.
            float x = 0f, y = 0f;
            // An empty or all-blank line gives no words and falls into the "" case, which does
            // nothing.
            switch (a.Length == 0 ? "" : a[0])
            {
                case "":
                    break;
                case "wait" when a.Length == 2 && float.TryParse(a[1], NumberStyles.Float, Inv, out x):
                    // Seconds become 60 frames each, rounded, so "wait 0.5" steps 30 frames. A
                    // zero or negative time steps none, and a quit during the wait stops it early.
                    for (int i = (int)Math.Round(x * 60); i > 0 && !Host.QuitRequested; i--)
                    {
                        Host.Step();
                    }
                    break;
                // The dot is required because Click splits the type from the method at the last
                // dot.
                case "click" when a.Length >= 2 && a[1].Contains('.'):
                    Click(a[1], a.Skip(2).ToArray(), output);
                    break;
                // Key names are matched without regard to case. Enum.TryParse also accepts a plain
                // number, so "key 13" passes even if no KeyCode has that value.
                case "key" when a.Length == 2 && Enum.TryParse(a[1], true, out KeyCode key):
                    Host.PressKey(key);
                    Host.Step();
                    break;
                case "swipe" when a.Length == 2 && (a[1] == "left" || a[1] == "right"):
                    // Began, four moves of 25 px, then Ended: one frame each.
                    for (int i = 0; i <= 5; i++)
                    {
                        // The touch starts at (540, 960) and moves 25 px per frame for four
                        // frames. The Ended frame stays at the last point (Math.Min caps i at 4),
                        // so "swipe right" ends at x 640.
                        var at = new Vector2(540f + (a[1] == "left" ? -25f : 25f) * Math.Min(i, 4), 960f);
                        Host.SetTouches(new Touch { position = at, phase = i == 0 ? TouchPhase.Began : i == 5 ? TouchPhase.Ended : TouchPhase.Moved });
                        Host.Step();
                    }
                    break;
                case "mouse" when (a.Length == 3 || (a.Length == 4 && a[3] == "click"))
                    && float.TryParse(a[1], NumberStyles.Float, Inv, out x) && float.TryParse(a[2], NumberStyles.Float, Inv, out y):
                    Host.SetMouse(new Vector3(x, y, 0f), a.Length == 4);
                    // The trailing "click" word sets the button down for the one frame stepped
                    // here; without it only the position changes.
                    Host.Step();
                    break;
                case "pause" when a.Length == 1:
                    // Pause and resume step no frame; only the pause message is sent.
                    Host.SendApplicationPause(true);
                    break;
                case "resume" when a.Length == 1:
                    Host.SendApplicationPause(false);
                    break;
                case "show" when a.Length == 1:
                    Show(output);
                    break;
                case "show":
                    // Any other "show" names an object: the remaining words are joined with single
                    // spaces, so a name with double spaces or leading spaces must be quoted.
                    ShowObject(string.Join(" ", a.Skip(1)), output);
                    break;
                case "scene" when a.Length == 2 && a[1] != "Running": // Running only through the title's consent
                    // Any other name is passed on as it stands, not only the two that Usage lists.
                    Host.LoadScene(a[1]);
                    break;
                case "quit":
                    // Quit ends the game even when extra words follow it.
                    return false;
                default:
                    output.WriteLine(Usage);
                    break;
            }
            // Every other command still reports false if Application.Quit ran during its frames.
            return !Host.QuitRequested;
        }

        // Calls the public method on the first active component of the type (a static method, or
        // one of a plain class on a new instance); a returned value is printed. The engine's own
        // types (scenes, prefs) are no buttons: Running is reached only through the title.
        static void Click(string name, string[] args, TextWriter o)
        {
            // The click guard proves there is a dot. "A." gives an empty method name, which
            // matches nothing and prints "no ... taking".
            int dot = name.LastIndexOf('.');
            string typeName = name.Substring(0, dot), methodName = name.Substring(dot + 1);
            // Every loaded assembly is searched, and assemblies that load only partly still give
            // the types that did load. Of several same-named types, a Component type sorts first
            // (OrderBy keeps the rest in order).
            Type type = AppDomain.CurrentDomain.GetAssemblies()
                .SelectMany(asm => { try { return asm.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } })
                .Where(t => (t.Name == typeName || t.FullName == typeName) && t.Namespace != "UnityEngine" && t.Namespace != "UnityEngine.SceneManagement")
                .OrderBy(t => typeof(Component).IsAssignableFrom(t) ? 0 : 1).FirstOrDefault();
            // The first public method with that name whose parameters fit is used: the argument
            // count must be at least the required parameters and at most all of them. Among
            // overloads that fit, reflection's order decides which one is called.
            MethodInfo m = type?.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static).FirstOrDefault(x => x.Name == methodName
                && args.Length <= x.GetParameters().Length && args.Length >= x.GetParameters().Count(p => !p.IsOptional));
            if (m == null)
            {
                o.WriteLine("no " + name + " taking " + args.Length + " argument(s)");
                return;
            }
            object target = null;
            // An instance method of a component needs a live object. The first object in
            // Host.AllObjects that is active in the hierarchy and carries the component is used.
            if (!m.IsStatic && typeof(Component).IsAssignableFrom(type))
            {
                target = Host.AllObjects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent(type)).FirstOrDefault(c => c != null);
                if (target == null)
                {
                    o.WriteLine("no active " + type.Name);
                    return;
                }
            }
            try
            {
                if (!m.IsStatic && target == null)
                {
                    // A plain class gets a fresh instance, and a non-public parameterless
                    // constructor is allowed. If there is no such constructor, or the type is
                    // abstract, the exception lands in the catch below and is printed.
                    target = Activator.CreateInstance(type, true);
                }
                ParameterInfo[] ps = m.GetParameters();
                // Missing trailing arguments take the parameter's default value. A bad conversion
                // in Arg throws here and is printed as an error, not called.
                object[] values = ps.Select((p, i) => i < args.Length ? Arg(args[i], p.ParameterType) : p.DefaultValue).ToArray();
                object r = m.Invoke(target, values);
                if (m.ReturnType != typeof(void))
                {
                    o.WriteLine("= " + Format(r));
                }
            }
            catch (Exception e)
            {
                // Invoke wraps what the game's method throws, so the inner exception is unwrapped
                // to show the game's own error type and message.
                Exception inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                o.WriteLine("[error] " + inner.GetType().Name + ": " + inner.Message);
            }
        }

        // Text to a parameter type; vectors as "x,y[,z]".
        static object Arg(string s, Type t)
        {
            if (t.IsEnum)
            {
                // Enum names are matched without regard to case, and numbers are accepted too.
                return Enum.Parse(t, s, true);
            }
            if (t == typeof(Vector3) || t == typeof(Vector2))
            {
                // "1,2" gives (1, 2, 0) and "1" gives (1, 0, 0); parts past the third are ignored,
                // and for a Vector2 the z is dropped. An empty part such as "1,,2" throws a
                // FormatException.
                float[] f = s.Split(',').Select(v => float.Parse(v, Inv)).ToArray();
                var v3 = new Vector3(f[0], f.Length > 1 ? f[1] : 0f, f.Length > 2 ? f[2] : 0f);
                return t == typeof(Vector2) ? new Vector2(v3.x, v3.y) : v3;
            }
            // Everything else, such as int, bool ("true" or "True") and string, goes through
            // Convert.ChangeType. A type that cannot be converted throws InvalidCastException,
            // which Click prints.
            return Convert.ChangeType(s, t, Inv);
        }

        // Active texts, the UI's active panels (names ending in Popup, Panel, Group, Top, Info, UI,
        // Intro, Obj, Object, Start or Effect; a fading group's alpha), the loading screen, the
        // music, the car and what lies up to 40 ahead of it.
        static void Show(TextWriter o)
        {
            // Collects every object that Walk reaches. Walk stops at an inactive object, so its
            // children are never added, and the list holds only objects active in the hierarchy;
            // the "ahead" search below reuses it.
            var live = new List<GameObject>();
            void Walk(Transform t, bool ui)
            {
                GameObject g = t.gameObject;
                if (!g.activeSelf)
                {
                    return;
                }
                live.Add(g);
                Text text = g.GetComponent<Text>();
                CanvasGroup fade = g.GetComponent<CanvasGroup>();
                if (text != null && text.text != "")
                {
                    o.WriteLine(Host.PathOf(g) + ": " + text.text);
                }
                else if (ui && Regex.IsMatch(g.name, @"(Popup|Panel|Group|Top|Info|UI|Intro|Obj|Object|Start|Effect)\d*$"))
                {
                    // A panel is an object whose name ends in one of the listed words, optionally
                    // followed by digits: ResultPopup2 matches, PopupBg does not. Panels are
                    // listed only under UI roots, and an object that has text is printed as text
                    // instead.
                    o.WriteLine("[" + Host.PathOf(g) + "]" + (fade != null ? " alpha " + Format(fade.alpha) : ""));
                }
                for (int i = 0; i < t.childCount; i++)
                {
                    Walk(t.GetChild(i), ui);
                }
            }
            foreach (GameObject root in Host.AllObjects.Where(g => g.transform.parent == null))
            {
                // Only roots that carry a LogoManager, GameUIManager or LoadingManager count as
                // UI. The flag passes unchanged to every descendant, so panel names are listed
                // only in those trees.
                Walk(root.transform, root.GetComponent<LogoManager>() != null || root.GetComponent<GameUIManager>() != null || root.GetComponent<LoadingManager>() != null);
            }
            // Music is printed only while it plays, with its clip name and position to one
            // decimal.
            AudioSource music = SoundManager.s_Inst != null ? SoundManager.s_Inst._CamAudio : null;
            if (music != null && music.isPlaying)
            {
                o.WriteLine("music: " + music.clip.name + " " + music.time.ToString("0.0", Inv) + " s");
            }
            GameManager gm = GameManager.instance_;
            // The car section is skipped until the GameManager exists, is initialised, and its
            // main character is active in the hierarchy.
            if (gm == null || !gm.IsInit || !gm.MainChar.gameObject.activeInHierarchy)
            {
                return;
            }
            Vector3 car = gm.CharacterTransform.position;
            o.WriteLine("car " + gm.MainChar.name + ": " + car + " lane " + gm.CurrentCharLine);
            // An object's kind comes from its tag (SCHANZE becomes ramp, OBSTACLES01 becomes
            // obstacle), or else from having a TerrainObject (note). Other objects are dropped.
            // The window runs from the car's z to 40 past it, both ends included, and is sorted
            // nearest first.
            var ahead = live.Select(g => (g, kind: g.tag == "SCHANZE" ? "ramp" : g.tag == "OBSTACLES01" ? "obstacle" : g.GetComponent<TerrainObject>() != null ? "note" : null))
                .Where(t => t.kind != null && t.g.transform.position.z >= car.z && t.g.transform.position.z <= car.z + 40f)
                .OrderBy(t => t.g.transform.position.z);
            foreach (var (g, kind) in ahead)
            {
                Vector3 p = g.transform.position;
                // The lane printed is x divided by 1.55 for ramps and 1.6 otherwise, rounded half
                // to even. A note at x = -1.6 prints lane -1, and one at x = 2.4 (1.5) prints lane
                // 2.
                o.WriteLine(kind + " " + p + " lane " + (int)Math.Round(p.x / (kind == "ramp" ? 1.55f : 1.6f)));
            }
        }

        // The first object with that name or path: state, place, and its components' public values.
        static void ShowObject(string name, TextWriter o)
        {
            // Matches either the bare name or the full path, inactive objects included; the first
            // in Host.AllObjects wins.
            GameObject g = Host.AllObjects.FirstOrDefault(x => x.name == name || Host.PathOf(x) == name);
            if (g == null)
            {
                o.WriteLine("no object " + name);
                return;
            }
            Transform t = g.transform;
            o.WriteLine(Host.PathOf(g) + ": active " + g.activeSelf + " (in hierarchy " + g.activeInHierarchy + "), tag " + g.tag);
            o.WriteLine("  position " + t.position + " local " + t.localPosition + " rotation " + t.eulerAngles + " scale " + t.localScale
                + (t is RectTransform r ? " size " + r.sizeDelta : ""));
            // Transforms are left out because the line above already printed their values. A
            // RectTransform is a Transform, so it is left out too.
            foreach (Component c in g.GetComponents<Component>().Where(c => !(c is Transform)))
            {
                o.WriteLine("  " + c.GetType().Name + ": " + string.Join(", ", Members(c)));
            }
        }

        // Public fields and properties, leaving out those every component has.
        static IEnumerable<string> Members(object c)
        {
            foreach (MemberInfo m in c.GetType().GetMembers(BindingFlags.Public | BindingFlags.Instance))
            {
                // Skips members inherited from Object, Component, Behaviour and MonoBehaviour,
                // along with write-only and indexed properties and anything that is neither a
                // field nor a property. Members of other engine base classes, such as those a Text
                // inherits, are still listed.
                if (m.DeclaringType == typeof(Object) || m.DeclaringType == typeof(Component) || m.DeclaringType == typeof(Behaviour)
                    || m.DeclaringType == typeof(MonoBehaviour) || (m is PropertyInfo p && (!p.CanRead || p.GetIndexParameters().Length > 0))
                    || !(m is FieldInfo || m is PropertyInfo))
                {
                    continue;
                }
                string value;
                try
                {
                    value = Format(m is FieldInfo f ? f.GetValue(c) : ((PropertyInfo)m).GetValue(c));
                }
                catch (Exception)
                {
                    // A getter that throws is left out silently, so one bad property does not end
                    // the listing.
                    continue;
                }
                yield return m.Name + "=" + value;
            }
        }

        // Engine objects by name; the game's plain data by their public fields.
        static string Format(object v, int depth = 0)
        {
            // Case order matters: a string is also IEnumerable, and so is a Transform (over its
            // children). Both are caught by the earlier cases before the list case can treat them
            // as sequences.
            switch (v)
            {
                case null:
                    return "null";
                case string s:
                    return "\"" + s + "\"";
                case float f:
                    return f.ToString("0.###", Inv);
                case double d:
                    return d.ToString("0.###", Inv);
                case Color c:
                    return "(" + string.Join(", ", new[] { c.r, c.g, c.b, c.a }.Select(n => Format(n))) + ")";
                case Object u:
                    return u != null ? u.name : "null";
                case IEnumerable list:
                    // Each element is formatted one level deeper. Dictionary entries are
                    // KeyValuePairs from the base library, so they fall to Convert.ToString and
                    // print as [key, value].
                    return "[" + string.Join(", ", list.Cast<object>().Select(e => Format(e, depth + 1))) + "]";
            }
            Type t = v.GetType();
            // Non-enum types from the game's own assembly are opened into their public instance
            // fields, e.g. {count=3, name="a"}. Below three levels of nesting they fall to
            // Convert.ToString instead.
            if (t.Assembly == typeof(GameManager).Assembly && !t.IsEnum && depth < 3)
            {
                return "{" + string.Join(", ", t.GetFields(BindingFlags.Public | BindingFlags.Instance).Select(f => f.Name + "=" + Format(f.GetValue(v), depth + 1))) + "}";
            }
            // Ints, bools and enums use their invariant ToString, so true prints as True.
            return Convert.ToString(v, Inv);
        }
    }
}
