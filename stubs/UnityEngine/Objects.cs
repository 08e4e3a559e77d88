// Stand-in for the Unity engine's object model: Object (with the engine's null for destroyed
// objects), GameObject, Component, Behaviour, MonoBehaviour, Transform and RectTransform, and
// Instantiate's clone of a prefab's whole hierarchy. Only the members the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string _name = "";
        public virtual string name { get => _name; set => _name = value; }

        static bool Dead(Object o) => (object)o == null || o.destroyed;
        public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : !Dead(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);
        /// <summary>
        /// Compares references only, so a destroyed object is not Equal to null here, unlike Unity,
        /// where Equals treats a destroyed object as equal to null just as == does.
        /// </summary>
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>Takes effect at the end of the frame, as in the engine.</summary>
        public static void Destroy(Object o) => Engine.pendingDestroy.Add(o);

        public static Object FindObjectOfType(Type type) => Engine.All<Component>().FirstOrDefault(type.IsInstanceOfType);

        /// <summary>
        /// Clones the hierarchy with its components' field values; fields that point into the
        /// original point into the clone. The clone is active and gets its messages at once.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Transform parent = null)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = Clone(original, map);
            copy.name += "(Clone)";
            copy.isPrefab = false;
            foreach (Component c in map.Values.OfType<Component>())
                foreach (FieldInfo f in Engine.Fields(c.GetType()))
                    f.SetValue(c, Remap(f.GetValue(c), map));
            if (parent != null) copy.transform.SetParent(parent, false);
            Engine.Activate(copy);
            return copy;
        }

        static GameObject Clone(GameObject o, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(o.name);
            copy.components.Clear();
            copy.SetActiveSilently(o.activeSelf);
            copy.tag = o.tag;
            map[o] = copy;
            foreach (Component c in o.components)
            {
                // A shallow copy: reference fields that are neither an Object nor an array or list
                // of them stay shared with the original, unlike Unity, which copies serialized
                // arrays and classes anew for the clone.
                var cc = (Component)c.MemberwiseClone();
                cc.gameObject = copy;
                if (cc is Transform t) { t.children = new List<Transform>(); t._parent = null; }
                if (cc is MonoBehaviour m) { m.awoken = m.started = false; }
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in o.transform.children)
                Clone(child.gameObject, map).transform.SetParent(copy.transform, false);
            return copy;
        }

        static object Remap(object v, Dictionary<Object, Object> map)
        {
            if (v is Object o) return map.TryGetValue(o, out Object n) ? n : o;
            if (v is Array a && typeof(Object).IsAssignableFrom(a.GetType().GetElementType()))
            {
                var b = (Array)a.Clone();
                for (int i = 0; i < b.Length; i++) b.SetValue(Remap(b.GetValue(i), map), i);
                return b;
            }
            if (v is IList l && v.GetType().IsGenericType && typeof(Object).IsAssignableFrom(v.GetType().GetGenericArguments()[0]))
            {
                var n = (IList)Activator.CreateInstance(v.GetType());
                foreach (object e in l) n.Add(Remap(e, map));
                return n;
            }
            return v;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        /// <summary>A prefab is never active in the scene: it gets no messages, its clones do.</summary>
        public bool isPrefab;
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeInHierarchy => activeSelf && !isPrefab && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        internal void SetActiveSilently(bool value) => activeSelf = value;

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            bool was = activeInHierarchy;
            activeSelf = value;
            if (!was && activeInHierarchy) Engine.Activate(this);
            if (was && !value) Engine.routines.RemoveAll(r => !r.owner.gameObject.activeInHierarchy);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            if (c is RectTransform && components.Count > 0)
            {
                Transform old = transform;
                ((Transform)c).Adopt(old);
                components[0] = c;
            }
            else components.Add(c);
            if (c is MonoBehaviour m && Engine.loaded && activeInHierarchy) Engine.Wake(m);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field: changing it sends no OnEnable or OnDisable, unlike Unity.
        /// </summary>
        public bool enabled = true;
    }

    public class Coroutine { }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.Start(this, routine);

        /// <summary>Starts the named coroutine method, private ones too, with its one argument.</summary>
        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            MethodInfo m = Engine.Method(GetType(), methodName);
            return StartCoroutine((IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value }));
        }

        public void StopCoroutine(IEnumerator routine) => Engine.routines.RemoveAll(r => r.routine == routine);
    }

    public class Transform : Component
    {
        internal Transform _parent;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localEulerAngles;
        public Vector3 localScale = Vector3.one;

        internal void Adopt(Transform old)
        {
            localPosition = old.localPosition; localEulerAngles = old.localEulerAngles; localScale = old.localScale;
            children = old.children;
            _parent = old._parent;
            if (_parent != null) _parent.children[_parent.children.IndexOf(old)] = this;
            foreach (Transform c in children) c._parent = this;
        }

        public Transform parent { get => _parent; set => SetParent(value); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        /// <summary>World position: the parents' positions added up (the scene has no rotated or scaled parents).</summary>
        public Vector3 position
        {
            get => _parent == null ? localPosition : _parent.position + localPosition;
            set => localPosition = _parent == null ? value : value - _parent.position;
        }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 world = position;
            _parent?.children.Remove(this);
            _parent = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays) position = world;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        /// <summary>
        /// Built from sizeDelta and pivot alone; in Unity the anchors also stretch the rect, so the
        /// two agree only when the anchors meet at a point.
        /// </summary>
        public Rect rect => new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y);
    }

    /// <summary>
    /// The constructor drops its type, so nothing is added when the component is, unlike Unity,
    /// which adds the required component.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class RequireComponent : Attribute { public RequireComponent(Type type) { } }
    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }
}
