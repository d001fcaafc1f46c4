// Stand-in for the Unity engine's player loop, and the host API that the start and the tests drive
// it with: scene builders and loading, frames in Unity's lifecycle order, Invoke timers and
// coroutines on scaled time, destroys, Instantiate, key presses and what the screen shows.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public static class Host
    {
        public const float Step = 1f / 60;
        public static bool Quit;
        public static string Scene { get; private set; }
        internal static int FrameCount;

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Timer> timers = new List<Timer>();
        internal static readonly List<string> labels = new List<string>();
        internal static readonly Dictionary<string, int> held = new Dictionary<string, int>();
        internal static readonly HashSet<string> down = new HashSet<string>();
        internal static bool loading;
        internal static string pendingScene;
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly List<(Object obj, float due)> doomed = new List<(Object, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal class Timer
        {
            public MonoBehaviour owner;
            public string method;
            public IEnumerator routine;
            public float due, rate;
            public int frame = -1;
        }

        public static void Register(string scene, Action build) => builders[scene] = build;

        /// <summary>An object kept out of the scene, as a prefab asset: no lifecycle calls, not found.</summary>
        public static GameObject Prefab(string name) => new GameObject(name, false);

        /// <summary>Presses a key or named button: down in the next frame, held for that many seconds.</summary>
        public static void Press(string name, float seconds = 0)
        {
            held[name] = Math.Max(1, (int)Math.Round(seconds / Step));
            down.Add(name);
        }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Max(1, (int)Math.Round(seconds / Step)) && !Quit; i++)
            {
                Frame();
            }
        }

        /// <summary>Empties the world between tests: every object destroyed, with OnDisable and OnDestroy.</summary>
        public static void Clear()
        {
            roots.ToList().ForEach(Kill);
            timers.Clear();
            doomed.Clear();
            held.Clear();
            down.Clear();
            labels.Clear();
            Physics.touching.Clear();
            pendingScene = null;
            Quit = false;
            Time.time = 0;
            Time.timeScale = 1;
        }

        public static void Load(string scene)
        {
            if (!builders.TryGetValue(scene, out var build))
            {
                Debug.LogError("Scene '" + scene + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            foreach (var g in roots.Where(g => !g.kept).ToList())
            {
                Kill(g);
            }
            Scene = scene;
            Console.WriteLine("[scene " + scene + "]");
            loading = true;
            try
            {
                build();
            }
            finally
            {
                loading = false;
            }
            foreach (var g in Active())
            {
                g.components.Where(c => !c.awoken).ToList().ForEach(Wake);
            }
        }

        public static void Frame()
        {
            FrameCount++;
            Time.unscaledDeltaTime = Step;
            // Each frame advances a fixed 1/60 second scaled by timeScale. In Unity, deltaTime
            // instead follows the real time each frame took.
            Time.deltaTime = Step * Time.timeScale;
            Time.time += Time.deltaTime;
            for (var fresh = Live().Where(b => !b.started).ToList(); fresh.Count > 0; fresh = Live().Where(b => !b.started).ToList())
            {
                foreach (var b in fresh.Where(b => !b.started && Alive(b)))
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }
            // FixedUpdate and the physics step run exactly once per frame here. Unity runs them on
            // their own fixed timestep, which can mean zero or several times in one frame.
            Each("FixedUpdate");
            Physics.Step();
            Each("Update");
            foreach (var t in timers.ToList())
            {
                if (!timers.Contains(t) || Time.time + 1e-4f < t.due || t.frame == FrameCount)
                {
                    continue;
                }
                if (t.owner.destroyed)
                {
                    timers.Remove(t);
                }
                else if (t.routine != null)
                {
                    Advance(t);
                }
                else
                {
                    t.due += t.rate;
                    if (t.rate <= 0)
                    {
                        timers.Remove(t);
                    }
                    Call(t.owner, t.method);
                }
            }
            Each("LateUpdate");
            foreach (var cam in Live().OfType<Camera>())
            {
                cam.GetComponents<MonoBehaviour>().Where(Alive).ToList().ForEach(m => Call(m, "OnPostRender"));
            }
            labels.Clear();
            // OnGUI is called once per frame here. Unity calls it several times a frame, once per
            // GUI event such as layout and repaint.
            Each("OnGUI");
            var due = doomed.Where(d => d.due <= Time.time + 1e-4f).ToList();
            doomed.RemoveAll(due.Contains);
            due.ForEach(d => Kill(d.obj));
            if (pendingScene != null)
            {
                var scene = pendingScene;
                pendingScene = null;
                Load(scene);
            }
            down.Clear();
            foreach (var key in held.Keys.ToList())
            {
                if (--held[key] <= 0)
                {
                    held.Remove(key);
                }
            }
        }

        /// <summary>What the screen shows: the main camera, active UI texts and images, GUI labels.</summary>
        public static string ScreenText()
        {
            var s = new StringBuilder("--- screen ---\n");
            var cam = Camera.main;
            s.Append("camera: " + (cam ? cam.name + " " + cam.transform.position : "none") + "\n");
            foreach (var b in Live())
            {
                if (b is TMPro.TextMeshProUGUI text && text.text != "")
                {
                    s.Append(b.name + ": " + text.text + "\n");
                }
                if (b is UI.Image image)
                {
                    s.Append(b.name + " [fill " + image.fillAmount.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) + "]\n");
                }
            }
            labels.ForEach(l => s.Append("label: " + l + "\n"));
            return s.ToString();
        }

        internal static GameObject Root(GameObject g) => g.transform.parent is null ? g : Root(g.transform.parent.gameObject);

        internal static IEnumerable<GameObject> Tree(GameObject g) => new[] { g }.Concat(g.transform.children.ToList().SelectMany(c => Tree(c.gameObject)));

        internal static List<GameObject> Active() => roots.ToList().SelectMany(Tree).Where(g => g.activeInHierarchy && !g.destroyed).ToList();

        internal static List<Behaviour> Live() => Active().SelectMany(g => g.components.OfType<Behaviour>()).Where(b => b.enabled && b.awoken).ToList();

        static bool Alive(Behaviour b) => !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;

        static void Each(string method)
        {
            foreach (var b in Live().Where(b => b.started))
            {
                if (Alive(b))
                {
                    Call(b, method);
                }
            }
        }

        /// <summary>Calls a method found by name at any access level, as Unity's messages do.</summary>
        internal static void Call(Component c, string name, object arg = null)
        {
            if (!methods.TryGetValue((c.GetType(), name), out var m))
            {
                for (var t = c.GetType(); m == null && t != null; t = t.BaseType)
                {
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name);
                }
                methods[(c.GetType(), name)] = m;
            }
            try
            {
                m?.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException.ToString());
            }
        }

        internal static void Wake(Component c)
        {
            c.awoken = true;
            Call(c, "Awake");
            if (c is Behaviour b && b.enabled)
            {
                Call(c, "OnEnable");
            }
        }

        internal static void Toggle(GameObject g, bool on)
        {
            if (!g.InScene || loading)
            {
                return;
            }
            foreach (var c in g.components.ToList())
            {
                if (on && !c.awoken)
                {
                    Wake(c);
                }
                else if (c is Behaviour b && b.enabled)
                {
                    Call(c, on ? "OnEnable" : "OnDisable");
                }
                if (!on)
                {
                    timers.RemoveAll(t => t.owner == (object)c && t.routine != null);
                }
            }
        }

        internal static void AddTimer(MonoBehaviour owner, string method, float time, float rate) =>
            timers.Add(new Timer { owner = owner, method = method, due = Time.time + time, rate = rate });

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (owner.destroyed || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.gameObject.name + "' is inactive!");
                return null;
            }
            var t = new Timer { owner = owner, routine = routine };
            timers.Add(t);
            Advance(t);
            return new Coroutine();
        }

        static void Advance(Timer t)
        {
            bool more;
            try
            {
                more = t.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
                more = false;
            }
            if (!more)
            {
                timers.Remove(t);
                return;
            }
            t.frame = FrameCount;
            t.due = t.routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
        }

        internal static void Destroy(Object obj, float t)
        {
            if (!(obj is null))
            {
                doomed.Add((obj, Time.time + t));
            }
        }

        internal static void Kill(Object o)
        {
            if (o.destroyed)
            {
                return;
            }
            if (o is Component c)
            {
                if (c.awoken && c is Behaviour b && b.enabled && c.gameObject.activeInHierarchy)
                {
                    Call(c, "OnDisable");
                }
                if (c.awoken)
                {
                    Call(c, "OnDestroy");
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                timers.RemoveAll(t => t.owner == (object)c);
                return;
            }
            if (!(o is GameObject g))
            {
                o.destroyed = true;
                return;
            }
            var tree = Tree(g).ToList();
            tree.SelectMany(x => x.components.ToList()).Where(x => !(x is Transform)).ToList().ForEach(Kill);
            if (g.transform.parent is null)
            {
                roots.Remove(g);
            }
            else
            {
                g.transform.parent.children.Remove(g.transform);
            }
            tree.ForEach(x => x.destroyed = x.transform.destroyed = true);
        }

        /// <summary>Copies an object, its children and their components; references inside the copy point at the copies.</summary>
        internal static GameObject Clone(GameObject original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var copy = CopyTree(original, null, map);
            copy.name = original.name + "(Clone)";
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
            {
                for (var t = pair.Key.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                {
                    // Copies every instance field, public or private, into the clone. Unity's
                    // Instantiate copies only serialized fields and leaves the others at their
                    // initial values.
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        f.SetValue(pair.Value, Remap(f.GetValue(pair.Key), map));
                    }
                }
                if (pair.Key is Behaviour b)
                {
                    ((Behaviour)pair.Value).enabled = b.enabled;
                }
            }
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            foreach (var g in Tree(copy).Where(g => g.activeInHierarchy).ToList())
            {
                g.components.ToList().ForEach(Wake);
            }
            return copy;
        }

        static GameObject CopyTree(GameObject original, Transform parent, Dictionary<object, object> map)
        {
            var copy = new GameObject(original.name) { tag = original.tag, layer = original.layer };
            copy.active = original.activeSelf;
            copy.transform.position = original.transform.position;
            copy.transform.rotation = original.transform.rotation;
            if (!(parent is null))
            {
                copy.transform.SetParent(parent);
            }
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (var c in original.components.Where(c => !(c is Transform)))
            {
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(cc);
                map[c] = cc;
            }
            foreach (var child in original.transform.children)
            {
                CopyTree(child.gameObject, copy.transform, map);
            }
            return copy;
        }

        static object Remap(object value, Dictionary<object, object> map)
        {
            if (value is Object o)
            {
                return map.TryGetValue(o, out var mapped) ? mapped : value;
            }
            if (value is Array a)
            {
                var array = (Array)a.Clone();
                for (int i = 0; i < array.Length; i++)
                {
                    array.SetValue(Remap(array.GetValue(i), map), i);
                }
                return array;
            }
            if (value is IList list)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list)
                {
                    copy.Add(Remap(item, map));
                }
                return copy;
            }
            if (value != null && value.GetType().IsValueType && !value.GetType().IsPrimitive && !value.GetType().IsEnum)
            {
                foreach (var f in value.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    f.SetValue(value, Remap(f.GetValue(value), map));
                }
            }
            return value;
        }
    }
}
