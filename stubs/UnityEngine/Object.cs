// Stand-in for the Unity engine's object model (Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform, ScriptableObject): game objects and components in the one world that
// Host steps; a destroyed object equals null.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        string objectName;
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        static bool Dead(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : !Dead(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);
        public override bool Equals(object other) => base.Equals(other);
        public override int GetHashCode() => base.GetHashCode();

        public static void Destroy(Object obj) => Host.Destroy(obj, 0);
        public static void Destroy(Object obj, float t) => Host.Destroy(obj, t);
        public static void DontDestroyOnLoad(Object target) => Host.Root((target as Component)?.gameObject ?? (GameObject)target).kept = true;
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) => Host.Clone(original, position, rotation);
        public static T FindObjectOfType<T>() => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() => Host.Active().SelectMany(g => g is T t ? new[] { t } : g.GetComponents<T>()).ToArray();
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool inScene, kept;
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name) : this(name, true)
        {
        }

        internal GameObject(string name, bool scene)
        {
            this.name = name;
            inScene = scene;
            transform = new Transform();
            Attach(transform);
            if (scene)
            {
                Host.roots.Add(this);
            }
        }

        public Transform transform { get; }
        public GameObject gameObject => this;
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
        public bool active { get { return activeSelf; } set { SetActive(value); } }
        internal bool InScene => Host.Root(this).inScene;

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
        }

        public void SetActive(bool value)
        {
            var tree = Host.Tree(this).ToList();
            var before = tree.Where(g => g.activeInHierarchy).ToList();
            activeSelf = value;
            foreach (var g in tree.Where(g => before.Contains(g) != g.activeInHierarchy))
            {
                Host.Toggle(g, g.activeInHierarchy);
            }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T();
            Attach(c);
            if (activeInHierarchy && InScene && !Host.loading)
            {
                Host.Wake(c);
            }
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        /// <summary>
        /// options is ignored and nothing here reports a method that no component has, whereas
        /// Unity with RequireReceiver logs an error in that case.
        /// </summary>
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            foreach (var m in GetComponents<MonoBehaviour>())
            {
                Host.Call(m, methodName, value);
            }
        }
    }

    public class Component : Object
    {
        internal bool awoken, started;
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
    }

    public class Behaviour : Component
    {
        bool on = true;

        public bool enabled
        {
            get { return on; }
            set
            {
                if (on != value && awoken && gameObject.activeInHierarchy)
                {
                    on = value;
                    Host.Call(this, value ? "OnEnable" : "OnDisable");
                }
                on = value;
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public void Invoke(string methodName, float time) => Host.AddTimer(this, methodName, time, 0);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Host.AddTimer(this, methodName, time, repeatRate);
        public void CancelInvoke() => Host.timers.RemoveAll(t => t.owner == (object)this && t.routine == null);
        public Coroutine StartCoroutine(IEnumerator routine) => Host.StartRoutine(this, routine);
        public void StopAllCoroutines() => Host.timers.RemoveAll(t => t.owner == (object)this && t.routine != null);
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 pos;

        public Transform parent { get; private set; }
        public Quaternion rotation { get; set; } = Quaternion.identity;
        public int childCount => children.Count;
        public Vector3 forward => rotation.Apply(new Vector3(0, 0, 1));
        public Vector3 right => rotation.Apply(new Vector3(1, 0, 0));
        public Vector3 up => rotation.Apply(Vector3.up);

        /// <summary>World position; moving a transform moves its children with it.</summary>
        public Vector3 position
        {
            get { return pos; }
            set
            {
                var delta = value - pos;
                pos = value;
                foreach (var child in children)
                {
                    child.position += delta;
                }
            }
        }

        public Vector3 eulerAngles
        {
            get { var e = rotation.euler; return new Vector3(Wrap(e.x), Wrap(e.y), Wrap(e.z)); }
            set { rotation = Quaternion.Euler(value.x, value.y, value.z); }
        }

        static float Wrap(float angle) => (angle % 360 + 360) % 360;

        public void SetParent(Transform p)
        {
            if (parent is null)
            {
                Host.roots.Remove(gameObject);
            }
            else
            {
                parent.children.Remove(this);
            }
            parent = p;
            if (p is null)
            {
                Host.roots.Add(gameObject);
            }
            else
            {
                p.children.Add(this);
            }
        }

        /// <summary>
        /// Only a direct child with exactly that name matches; Unity's Find also accepts a path
        /// such as a/b that reaches grandchildren.
        /// </summary>
        public Transform Find(string n) => children.FirstOrDefault(c => c.name == n);

        public void LookAt(Vector3 point)
        {
            var d = point - pos;
            var deg = 180 / System.Math.PI;
            rotation = Quaternion.Euler((float)(System.Math.Atan2(-d.y, System.Math.Sqrt(d.x * d.x + d.z * d.z)) * deg), (float)(System.Math.Atan2(d.x, d.z) * deg), 0);
        }

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }
}
