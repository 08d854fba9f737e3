// Stand-in for Unity's object model (UnityEngine): Object, GameObject, Component, Transform,
// Behaviour, MonoBehaviour, coroutines, Time, Input, Application, Debug, Gizmos and the inspector
// attributes. Written from the callers in src/; the frame loop that drives them is in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool destroyed;
        [NonSerialized] internal bool awoken;
        string objectName = "";
        public virtual string name { get => objectName; set => objectName = value; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
        public override bool Equals(object o) => o is Object x ? this == x : o is null && destroyed;
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name;

        public static T Instantiate<T>(T original) where T : Object => (T)Serializer.Clone(original, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)Serializer.Clone(original, position, rotation);
        public static void Destroy(Object obj, float t = 0) => Engine.ScheduleDestroy(obj, t);
        /// <summary>The live components of type T on active objects.</summary>
        public static T[] FindObjectsOfType<T>() where T : Component =>
            Engine.objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<T>()).ToArray();
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (!(go is null)) go.transform.root.gameObject.dontDestroy = true;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeFlag = true, asset, dontDestroy;
        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { go = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public bool activeSelf => activeFlag;
        /// <summary>False for assets and destroyed objects, as they are outside every scene.</summary>
        public bool activeInHierarchy => !destroyed && activeFlag && !transform.root.gameObject.asset
            && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeFlag == value) return;
            var before = new List<GameObject>();
            foreach (var go in Hierarchy()) if (go.activeInHierarchy) before.Add(go);
            activeFlag = value;
            foreach (var go in Hierarchy())
            {
                bool now = go.activeInHierarchy;
                if (now == before.Contains(go)) continue;
                foreach (var c in go.components.ToArray())
                    if (now) Engine.Activate(c); else Engine.Deactivate(c);
            }
        }

        internal IEnumerable<GameObject> Hierarchy()
        {
            yield return this;
            foreach (var child in transform.children.ToArray())
                foreach (var go in child.gameObject.Hierarchy()) yield return go;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            Serializer.Fill(c);
            Engine.Activate(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components) if (!c.destroyed && c is T t) return t;
            return default;
        }
        public bool CompareTag(string t) => tag == t;
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public string tag { get => go.tag; set => go.tag = value; }
        public override string name { get => go.name; set => go.name = value; }
        public T GetComponent<T>() => go.GetComponent<T>();
        public bool CompareTag(string t) => go.CompareTag(t);
    }

    public class Transform : Component
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 localPos;
        Quaternion localRot = Quaternion.identity;
        Vector3 localScl = Vector3.one;

        public Vector3 localPosition { get => localPos; set => localPos = value; }
        public Quaternion localRotation { get => localRot; set => localRot = value; }
        public Vector3 localScale { get => localScl; set => localScl = value; }
        public Transform root => parentTransform is null ? this : parentTransform.root;
        public Vector3 lossyScale => parentTransform is null ? localScl : Vector3.Scale(parentTransform.lossyScale, localScl);
        public Vector3 forward => rotation * Vector3.forward;

        public Vector3 position
        {
            get => parentTransform is null ? localPos
                : parentTransform.position + parentTransform.rotation * Vector3.Scale(parentTransform.lossyScale, localPos);
            set
            {
                if (parentTransform is null) { localPos = value; return; }
                var s = parentTransform.lossyScale;
                var p = Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position);
                localPos = new Vector3(Div(p.x, s.x), Div(p.y, s.y), Div(p.z, s.z));
            }
        }

        public Quaternion rotation
        {
            get => parentTransform is null ? localRot : parentTransform.rotation * localRot;
            set => localRot = parentTransform is null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }

        /// <summary>Setting it keeps the world pose; null detaches.</summary>
        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 pos = position, scale = lossyScale;
                Quaternion rot = rotation;
                SetParentDirect(value);
                position = pos;
                rotation = rot;
                var s = value is null ? Vector3.one : value.lossyScale;
                localScl = new Vector3(Div(scale.x, s.x), Div(scale.y, s.y), Div(scale.z, s.z));
            }
        }

        internal void SetParentDirect(Transform value)
        {
            parentTransform?.children.Remove(this);
            parentTransform = value;
            value?.children.Add(this);
        }

        static float Div(float a, float b) => b == 0 ? 0 : a / b;

        /// <summary>Moves in the object's own space.</summary>
        public void Translate(Vector3 v) => position += rotation * v;
        public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z));
        /// <summary>Turns in the object's own space.</summary>
        public void Rotate(Vector3 euler) => localRot = localRot * Quaternion.Euler(euler);
        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (value) Engine.Activate(this); else Engine.Deactivate(this);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>True between OnEnable and OnDisable: the behaviour gets messages.</summary>
        [NonSerialized] internal bool running;
        [NonSerialized] internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!running)
            {
                Debug.LogError($"Coroutine couldn't be started because {name} is inactive");
                return null;
            }
            var c = new Coroutine { routine = routine, owner = this };
            Engine.coroutines.Add(c);
            Engine.Step(c);
            return c;
        }
        public void StopAllCoroutines()
        {
            foreach (var c in Engine.coroutines) if (c.owner == this) c.done = true;
        }
        public static void print(object message) => Debug.Log(message);
    }

    public sealed class Coroutine
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal double resumeAt;
        internal int yieldStep;
        internal bool done;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Time
    {
        public static float time => (float)Engine.Now;
        /// <summary>
        /// Here deltaTime and fixedDeltaTime are both fixed at 0.02 and cannot be set, unlike
        /// Unity, where deltaTime is the measured time of each frame and fixedDeltaTime can be
        /// assigned.
        /// </summary>
        public static float deltaTime => 0.02f;
        public static float fixedDeltaTime => 0.02f;
    }

    public static class Input
    {
        static HashSet<KeyCode> pending = new HashSet<KeyCode>(), held = new HashSet<KeyCode>(),
            down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();

        /// <summary>Host call: presses or releases a key from the next frame on.</summary>
        public static void SetKey(KeyCode key, bool isHeld)
        {
            if (isHeld) pending.Add(key); else pending.Remove(key);
        }
        internal static void BeginFrame()
        {
            down = new HashSet<KeyCode>(pending); down.ExceptWith(held);
            up = new HashSet<KeyCode>(held); up.ExceptWith(pending);
            held = new HashSet<KeyCode>(pending);
        }
        internal static void Reset()
        {
            pending.Clear(); held.Clear(); down.Clear(); up.Clear();
        }
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        public static bool anyKeyDown => down.Count > 0;
        /// <summary>
        /// Only "Jump" is known here, mapped to Space, and any other name gives false, unlike
        /// Unity, which reads buttons from the input settings and throws for a name that is not set
        /// up.
        /// </summary>
        public static bool GetButtonDown(string button) => button == "Jump" && GetKeyDown(KeyCode.Space);
        /// <summary>
        /// The value jumps straight to -1, 0 or 1 with no smoothing, and an unknown axis gives 0,
        /// unlike Unity, which eases keyboard axes by their sensitivity and gravity and throws for
        /// an axis that is not set up.
        /// </summary>
        public static float GetAxis(string axis) => axis switch
        {
            "Horizontal" => Axis(KeyCode.A, KeyCode.LeftArrow, KeyCode.D, KeyCode.RightArrow),
            "Vertical" => Axis(KeyCode.S, KeyCode.DownArrow, KeyCode.W, KeyCode.UpArrow),
            _ => 0
        };
        static float Axis(KeyCode neg, KeyCode neg2, KeyCode pos, KeyCode pos2) =>
            (GetKey(pos) || GetKey(pos2) ? 1 : 0) - (GetKey(neg) || GetKey(neg2) ? 1 : 0);
    }

    public static class Application
    {
        public static int targetFrameRate = -1;
    }

    /// <summary>Writes to standard error, so the example's own lines stay on standard output.</summary>
    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
        public static void LogException(Exception e) => Console.Error.WriteLine("Exception: " + e);
    }

    /// <summary>Draws nothing.</summary>
    public static class Gizmos
    {
        public static Color color;
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
}

namespace UnityEngine.Serialization
{
}
