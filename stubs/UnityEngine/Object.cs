// Stand-in for the game engine's object model (UnityEngine): objects with the engine's null rule,
// game objects with components, the transform hierarchy, behaviours and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool destroyed;
        [NonSerialized] string objectName = "";

        public virtual string name { get => objectName; set => objectName = value; }

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        /// <summary>The engine's null rule: a destroyed object equals null and is false.</summary>
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        /// <summary>
        /// This is plain reference equality, so a destroyed object is not Equals(null). Unity's
        /// Object.Equals applies the same null rule as ==.
        /// </summary>
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name;

        public static T Instantiate<T>(T original) where T : Object => Cloner.Clone(original, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Cloner.Clone(original, parent);

        /// <summary>Destroys at the end of the frame, or after t seconds of scaled time.</summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            if (!IsNull(obj)) Engine.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (!IsNull(obj)) Engine.DestroyNow(obj);
        }
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool prefab;
        [NonSerialized] internal bool active = true;
        public Transform transform { get; internal set; }

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool withTransform)
        {
            this.name = name;
            if (withTransform) AddComponent<Transform>();
            Engine.Register(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        /// <summary>Prefabs and their children live outside the scene: no life cycle, not found by Find.</summary>
        public bool InScene => !destroyed && !prefab && (transform.parent == null || transform.parent.gameObject.InScene);

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy) Engine.ActiveChanged(this, !was);
        }

        public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();
        /// <summary>
        /// includeInactive defaults to true in this stub, so inactive children are searched.
        /// Unity's default is false.
        /// </summary>
        public T GetComponentInChildren<T>(bool includeInactive = true) where T : class => transform.FindInChildren<T>(includeInactive);

        public T AddComponent<T>() where T : Component, new() => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            if (c is Transform t)
            {
                Transform old = transform;
                if (old != null)
                {
                    // A RectTransform replaces the plain transform, keeping its place in the tree.
                    t.CopyFrom(old);
                    components.Remove(old);
                    old.destroyed = true;
                }
                transform = t;
            }
            c.gameObject = this;
            components.Add(c);
            Engine.ComponentAdded(c);
            return c;
        }

        public static GameObject Find(string name) =>
            Engine.Objects.FirstOrDefault(g => g.name == name && g.InScene && g.activeInHierarchy);
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject owner;
        public GameObject gameObject { get => owner; internal set => owner = value; }
        public Transform transform => owner.transform;
        public override string name { get => owner.name; set => owner.name = value; }
        public T GetComponent<T>() where T : class => owner.GetComponent<T>();
        /// <summary>
        /// Inactive children are included by default here, unlike Unity, whose default is false.
        /// </summary>
        public T GetComponentInChildren<T>(bool includeInactive = true) where T : class => transform.FindInChildren<T>(includeInactive);
    }

    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform parentT;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        Vector3 euler;

        public Transform parent
        {
            get => parentT;
            // Setting parent keeps localPosition, so the world position moves with the new parent.
            // Unity's parent setter keeps the world position instead.
            set
            {
                if (parentT != null) parentT.children.Remove(this);
                parentT = value;
                if (value != null) value.children.Add(this);
            }
        }

        /// <summary>World position: the parent's position plus the local one (no rotation or scale).</summary>
        public Vector3 position
        {
            get => parentT == null ? localPosition : parentT.position + localPosition;
            set => localPosition = parentT == null ? value : value - parentT.position;
        }

        /// <summary>Read back in 0..360, as the engine reports it.</summary>
        public Vector3 eulerAngles
        {
            get => euler;
            // Stores the wrapped angles as given. Unity keeps a quaternion, so it may read back a
            // different triple for the same rotation.
            set => euler = new Vector3(Wrap(value.x), Wrap(value.y), Wrap(value.z));
        }

        static float Wrap(float a) { a %= 360f; return a < 0 ? a + 360f : a; }

        public Vector3 up
        {
            // Only the z angle is used, so up ignores x and y rotation, unlike Unity, which takes
            // it from the full rotation.
            get { float r = euler.z * Mathf.PI / 180f; return new Vector3(-Mathf.Sin(r), Mathf.Cos(r), 0); }
        }

        public Transform GetChild(int index) => children[index];
        public void SetAsFirstSibling() { if (parentT != null) { parentT.children.Remove(this); parentT.children.Insert(0, this); } }
        public void SetAsLastSibling() { if (parentT != null) { parentT.children.Remove(this); parentT.children.Add(this); } }
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        internal T FindInChildren<T>(bool includeInactive) where T : class
        {
            if (!includeInactive && !gameObject.activeInHierarchy) return null;
            T found = gameObject.GetComponent<T>();
            if (found != null) return found;
            foreach (Transform c in children)
            {
                found = c.FindInChildren<T>(includeInactive);
                if (found != null) return found;
            }
            return null;
        }

        internal virtual void CopyFrom(Transform other)
        {
            localPosition = other.localPosition;
            localScale = other.localScale;
            euler = other.euler;
            if (other.parentT != null)
            {
                int i = other.parentT.children.IndexOf(other);
                other.parentT.children[i] = this;
                parentT = other.parentT;
            }
            foreach (Transform c in other.children) { c.parentT = this; children.Add(c); }
        }
    }

    /// <summary>UI transform: its anchored position and size are kept as plain values.</summary>
    public class RectTransform : Transform
    {
        public Vector3 anchoredPosition3D;
        public Vector2 sizeDelta;

        public Vector2 anchoredPosition
        {
            get => anchoredPosition3D;
            set => anchoredPosition3D = new Vector3(value.x, value.y, anchoredPosition3D.z);
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field: changing it sends neither OnEnable nor OnDisable. Unity sends these when
        /// enabled changes on an active object.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float resumeTime;
        internal int resumeFrame;
        internal bool done;
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }
}
