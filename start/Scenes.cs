// The start's scenes and prefabs, built in code in place of the engine's scene files: the plainest
// objects each script's fields need, no art. Objects are named after the fields that hold them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using UnityEngine.UI.Extensions.Examples;
using UnityStandardAssets.ImageEffects;
using Object = UnityEngine.Object;
using Road = TerrainBlock.ROAD_ATTRIBUTE;

namespace Start
{
    public static class Scenes
    {
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        const string Parts = "Prefabs/Running/";

        // Fill specs of the game's scripts that Fill adds as children of other scripts.
        static readonly Dictionary<Type, string> Specs = new Dictionary<Type, string>
        {
            [typeof(HPGagebar)] = "imgHP_*34 hpLowPanel_-",
            [typeof(CarInfomation)] = "lockPoint_>lockInfo_ lockGold_>lockInfo_",
            [typeof(ResultPopup)] = "upgradeEffect_-",
            [typeof(SystemPopup)] = "oneBtnObj_- twoBtnObj_-",
        };

        // Registers the scenes Logo, Running and Samples and the prefabs (a car per row of the car
        // table, the obstacle block, and the road parts the Running scene refers to).
        public static void Register()
        {
            Host.RegisterScene("Logo", Logo);
            Host.RegisterScene("Running", Running);
            Host.RegisterScene("Samples", Samples);
            var cars = new XMLNeonRacingCarData();
            cars.Load();
            for (int i = 0; i < cars.GetSize(); i++)
            {
                string name = cars.Get(i).cCarName;
                Host.RegisterPrefab("Prefabs/" + name, () => Car(name));
            }
            Host.RegisterPrefab("Prefabs/block", Block);
            Host.RegisterPrefab(Parts + "schanze", Ramp);
            Host.RegisterPrefab(Parts + "roadBackground0", () => RoadBlock("roadBackground0", Road.UPPER_ROAD));
            Host.RegisterPrefab(Parts + "roadBackground1", () => RoadBlock("roadBackground1", Road.BOTTOM_ROAD));
            Host.RegisterPrefab(Parts + "bottomBackground", () => RoadBlock("bottomBackground", Road.BOTTOM_BACKGROUND));
            Host.RegisterPrefab(Parts + "itemObj0", () => Note("itemObj0", "BOOST"));
            Host.RegisterPrefab(Parts + "itemObj1", () => Note("itemObj1", "D_BOOST"));
        }

        // ---- scenes

        static void Logo()
        {
            var logo = new GameObject("LogoManager").AddComponent<LogoManager>();
            Sprite[] check = { new Sprite { name = "checkOff" }, new Sprite { name = "checkOn" } };
            Set(logo, "btnCheck_", check);
            Fill(logo, "bottomGroup_>titleIntro_ btnGroup_>bottomGroup_ btnImage_>btnGroup_");
            Get<CanvasGroup>(logo, "logoIntro_").alpha = 0f;
            Get<CanvasGroup>(logo, "titleIntro_").alpha = 0f;
            foreach (Image box in Get<Image[]>(logo, "btnImage_"))
            {
                box.sprite = check[0];
            }
            new GameObject("LoadingPanel").AddComponent<LoadingManager>();
        }

        static void Running()
        {
            if (LoadingManager.instance_ == null)
            {
                new GameObject("LoadingPanel").AddComponent<LoadingManager>();
            }
            var cam = new GameObject("Main Camera") { tag = "MainCamera" };
            cam.transform.position = new Vector3(4.3f, 14.25f, -8f);
            var camAnim = cam.AddComponent<Animator>();
            cam.AddComponent<global::AnimationEvent>();
            Host.AddAnimationEvent(camAnim, "GoLobby", "LobbyCamera", 1f);
            Host.AddAnimationEvent(camAnim, "GoGame", "GameCamera", 1f);

            var gm = new GameObject("GameManager").AddComponent<GameManager>();
            Set(gm, "mainCamera", cam.AddComponent<Camera>());
            Set(gm, "cameraAnimator_", camAnim);
            var bloom = cam.AddComponent<BloomOptimized>();
            bloom.intensity = 0.3f;
            Set(gm, "bloomEffect_", bloom);
            Fill(gm);
            // The car's node sits 4 ahead (TerrainManager and the notes count from it).
            Get<GameObject>(gm, "CharacterNode").transform.localPosition = new Vector3(0f, 0f, 4f);
            Get<GameObject>(gm, "DummyCarNode").transform.localPosition = new Vector3(0f, 0f, 4f);

            new GameObject("SoundManager").AddComponent<SoundManager>();

            var tm = new GameObject("TerrainManager").AddComponent<TerrainManager>();
            Set(tm, "roadBackground_", new[] { Part("roadBackground0"), Part("roadBackground1") });
            Set(tm, "bottomBackground_", Part("bottomBackground"));
            Set(tm, "itemObj_", new[] { Part("itemObj0"), Part("itemObj1") });

            var ui = new GameObject("GameUIManager").AddComponent<GameUIManager>();
            Fill(ui, "ingameTop_- hpbarUI_>ingameTop_ comboAni_>ingameTop_- comboCounter_>comboAni_ ScoreText_>ingameTop_ "
                + "ScroreBonusText_>ingameTop_ ScoreBonusObj_>ingameTop_- ScoreBonusText_>ScoreBonusObj_ ComboBonusStart_>ingameTop_- "
                + "controllerObject_>ingameTop_- musicNameGroup_>ingameTop_ musicTitle_>musicNameGroup_ artistName_>musicNameGroup_ "
                + "magneticUI_>ingameTop_- imgMagnetic_>magneticUI_ carInfo_>LobbyGroup_ currentPoint_>LobbyTopGroup_ "
                + "btnGoogleNApple_>LobbyTopGroup_ popupBack_- resultPopup_- settingPopup_- upgradePopup_- systemPopup_- "
                + "ResumePopup_- GooglePopup_- reviewPopup_-");
            var combo = Get<Animator>(ui, "comboAni_");
            combo.gameObject.AddComponent<global::AnimationEvent>();
            Host.AddAnimationEvent(combo, "0", "UIComboDisable", 0.5f);
            Set(Get<HPGagebar>(ui, "hpbarUI_"), "staticColor_", new[] { new Color(0f, 1f, 1f), new Color(1f, 0.8f, 0f), new Color(1f, 0f, 0f) });
            Effect(Get<GameObject>(Get<ResultPopup>(ui, "resultPopup_"), "upgradeEffect_"), "ResultUpgradeEffect", 1f, typeof(global::AnimationEvent));
        }

        static void Samples()
        {
            new GameObject("Sample_TORRERENHelper").AddComponent<Sample_TORRERENHelper>().NowUseLogin = Sample_TORRERENHelper.UseLogin.GamePlay_Guest;
            new GameObject("Sample_TORRERENHelper_AdMob").AddComponent<Sample_TORRERENHelper_AdMob>();
            new GameObject("Sample_TORRERENHelper_FA").AddComponent<Sample_TORRERENHelper_FA>();
            new GameObject("Sample_TORRERENHelper_GPGS").AddComponent<Sample_TORRERENHelper_GPGS>();
            Fill(new GameObject("Basics").AddComponent<Basics>());
            Fill(new GameObject("Sequences").AddComponent<Sequences>());

            // The mouse at (500, 600) puts the cursor at (5, 5) on the target box.
            var cursor = new GameObject("VRCursor").AddComponent<VRCursor>();
            cursor.xSens = cursor.ySens = 0.01f;
            Box(cursor.gameObject, Vector3.zero, Vector3.one * 0.2f, true);
            cursor.gameObject.AddComponent<Rigidbody>().isKinematic = true;
            var target = new GameObject("VRTarget");
            target.transform.position = new Vector3(5f, 5f, 0f);
            Box(target, Vector3.zero, Vector3.one);

            var mask = new GameObject("CooldownEffect_SAUIM");
            mask.AddComponent<SoftMaskScript>();
            var cooldown = mask.AddComponent<CooldownEffect_SAUIM>();
            Fill(cooldown);
            cooldown.cooldown.CooldownTimeout = 4f;

            // Parts other code calls, here to be clicked.
            Fill(new GameObject("SubmarineDistance").AddComponent<SubmarineDistance>());
            // Set up as its pool would (InitBullet), but left on so that FireBullet can be clicked.
            var bullet = new GameObject("BulletObj").AddComponent<BulletObj>();
            bullet.InitBullet();
            bullet.gameObject.SetActive(true);
        }

        // ---- prefabs (built in asset mode on first load)

        // Boxes have their bottom at the object's y: the car rests on a road top with y = road y.
        static GameObject Car(string name)
        {
            var go = new GameObject(name) { tag = "Player" };
            var car = go.AddComponent<CharacterObj>();
            Set(car, "rigidBody_", go.AddComponent<Rigidbody>());
            Box(go, new Vector3(0f, 0.5f, 0f), new Vector3(1f, 1f, 2f));
            Fill(car, "carTrail_*3 carUpgradeEffect_*3");
            return go;
        }

        static GameObject Block()
        {
            var go = new GameObject("block") { tag = "OBSTACLES01" };
            var block = go.AddComponent<BlockObject>();
            Set(block, "rigidBody_", go.AddComponent<Rigidbody>());
            Box(go, new Vector3(0f, 0.5f, 0f), new Vector3(1.2f, 1f, 1.2f));
            Fill(block);
            Effect(Get<GameObject>(block, "crashEffect_"), "Event_GameObject_DisAble", 0.5f, typeof(Self_AniEventMgr));
            return go;
        }

        // Placed at the lower road's end (local z = length): a box 2 long before it, 1 high.
        static GameObject Ramp()
        {
            var go = new GameObject("schanze") { tag = "SCHANZE" };
            Box(go, new Vector3(0f, 0.5f, -1f), new Vector3(1.2f, 1f, 2f));
            return go;
        }

        // A road's top is at its y: sizeBlock0 a box 10 long from z 0 (the script scales z by the
        // length factor), sizeBlock1 the end piece 2 long. The background tile has no boxes; its
        // beat animators send AwakenUpdateBitAnimation after the ComboState animation.
        static GameObject RoadBlock(string name, Road attribute)
        {
            var go = new GameObject(name);
            var block = go.AddComponent<TerrainBlock>();
            Set(block, "eRoadAttribute_", attribute);
            Set(block, "schanze_", Part("schanze"));
            Fill(block);
            if (attribute == Road.BOTTOM_BACKGROUND)
            {
                foreach (string field in new[] { "bitRightAnimator_", "bitLeftAnimator_" })
                {
                    var beat = Get<Animator>(block, field);
                    beat.gameObject.AddComponent<global::AnimationEvent>();
                    Host.AddAnimationEvent(beat, "ComboState", "AwakenUpdateBitAnimation", 1f);
                }
                return go;
            }
            Transform[] size = Get<Transform[]>(block, "sizeBlock_");
            Box(size[0].gameObject, new Vector3(0f, -0.5f, 5f), new Vector3(5f, 1f, 10f));
            Box(size[1].gameObject, new Vector3(0f, -0.5f, 0f), new Vector3(5f, 1f, 2f));
            return go;
        }

        // A trigger box standing 8 high on the note (4.6 at the note's scale), so a car falling onto
        // the lower road still touches the notes there.
        static GameObject Note(string name, string tag)
        {
            var go = new GameObject(name) { tag = tag };
            var note = go.AddComponent<TerrainObject>();
            Box(go, new Vector3(0f, 4f, 0f), new Vector3(2f, 8f, 2f), true);
            Fill(note);
            Effect(Get<GameObject>(note, "objEffect_"), "Event_GameObject_DisAble", 0.5f, typeof(Self_AniEventMgr));
            return go;
        }

        // ---- helpers

        static GameObject Part(string name) { return Resources.Load<GameObject>(Parts + name); }

        static void Set(object o, string field, object value) { o.GetType().GetField(field, Any).SetValue(o, value); }

        static T Get<T>(object o, string field) { return (T)o.GetType().GetField(field, Any).GetValue(o); }

        static BoxCollider Box(GameObject go, Vector3 center, Vector3 size, bool trigger = false)
        {
            var box = go.AddComponent<BoxCollider>();
            box.center = center;
            box.size = size;
            box.isTrigger = trigger;
            return box;
        }

        // Stands in for an effect's clip: when the object is switched on, its animator starts the
        // state "Effect", which sends `method` to the object after `delay` seconds.
        static void Effect(GameObject go, string method, float delay, Type receiver)
        {
            Host.AddAnimationEvent(go.AddComponent<Animator>(), "Effect", method, delay);
            go.AddComponent<EntryState>();
            go.AddComponent(receiver);
        }

        // Makes a named child for each serialized GameObject, Transform or component field of `c`
        // still unset (arrays get 2 unless the spec says), and fills the game's own scripts it adds
        // the same way (Specs). Spec tokens: "field*N" N elements, "field>other" under the object of
        // field `other` (element by element for two arrays alike), "field-" starts inactive.
        static void Fill(Component c, string spec = null)
        {
            var opts = (spec ?? Specs.GetValueOrDefault(c.GetType(), ""))
                .Split(' ', StringSplitOptions.RemoveEmptyEntries)
                .Select(s => Regex.Match(s, @"^(\w+?)(?:\*(\d+))?(?:>(\w+))?(-)?$"))
                .ToDictionary(m => m.Groups[1].Value);
            var made = new Dictionary<string, Transform[]>();

            Transform[] Make(FieldInfo f)
            {
                if (made.TryGetValue(f.Name, out Transform[] done))
                {
                    return done;
                }
                bool array = f.FieldType.IsArray;
                Type e = array ? f.FieldType.GetElementType() : f.FieldType;
                object now = f.GetValue(c);
                if (now is Array a ? a.Length > 0 : now is Object o && o != null)
                {
                    return made[f.Name] = (array ? ((Array)now).Cast<Object>() : new[] { (Object)now })
                        .Select(x => x is GameObject g ? g.transform : ((Component)x).transform).ToArray();
                }
                opts.TryGetValue(f.Name, out Match m);
                Transform[] parents = m != null && m.Groups[3].Success ? Make(c.GetType().GetField(m.Groups[3].Value, Any)) : new[] { c.transform };
                int n = !array ? 1 : m != null && m.Groups[2].Success ? int.Parse(m.Groups[2].Value) : 2;
                Array value = Array.CreateInstance(e, n);
                var result = new Transform[n];
                for (int i = 0; i < n; i++)
                {
                    var go = new GameObject(f.Name.TrimEnd('_') + (array ? i.ToString() : ""));
                    go.transform.SetParent(parents[parents.Length == n ? i : 0], false);
                    object x = e == typeof(GameObject) ? go : e == typeof(Transform) ? go.transform : go.AddComponent(e);
                    if (x is MonoBehaviour mb && e.Assembly == typeof(GameManager).Assembly)
                    {
                        Fill(mb);
                    }
                    if (m != null && m.Groups[4].Success)
                    {
                        go.SetActive(false);
                    }
                    value.SetValue(x, i);
                    result[i] = go.transform;
                }
                f.SetValue(c, array ? value : value.GetValue(0));
                return made[f.Name] = result;
            }

            foreach (FieldInfo f in c.GetType().GetFields(Any))
            {
                Type e = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
                if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized && !f.IsDefined(typeof(HideInInspector))
                    && (e == typeof(GameObject) || typeof(Component).IsAssignableFrom(e)))
                {
                    Make(f);
                }
            }
        }
    }

    // Stands in for an animator's entry state: plays "Effect" each time the object is switched on.
    sealed class EntryState : MonoBehaviour
    {
        void OnEnable()
        {
            GetComponent<Animator>().Play("Effect");
        }
    }
}
