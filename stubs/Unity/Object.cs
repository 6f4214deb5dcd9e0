// Stand-in for UnityEngine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour,
// ScriptableObject, with Unity's lifecycle messages delivered by reflection, Instantiate and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        [NonSerialized] internal bool destroyed;
        [NonSerialized] readonly int id = ++nextId;
        [NonSerialized] string objName = "";

        public virtual string name { get => objName; set => objName = value; }
        public override string ToString() => $"{name} ({GetType().Name})";
        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
        public override int GetHashCode() => id;

        // Unity's null: a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null, false);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Instantiate(original, parent, false);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            if (original is GameObject go) return (T)(Object)Cloner.Clone(go, parent, worldPositionStays);
            if (original is Component c)
            {
                var copy = Cloner.Clone(c.gameObject, parent, worldPositionStays);
                return (T)(Object)copy.GetComponents<Component>().ElementAt(c.gameObject.components.IndexOf(c));
            }
            // This is a plain memberwise copy: reference fields are shared, and the readonly id is
            // copied, so the clone has the original's hash code. Unity instead copies the
            // serialized fields and gives the clone its own instance ID.
            var shallow = (T)original.MemberwiseClone();
            shallow.name = original.name + "(Clone)";
            return shallow;
        }

        public static void Destroy(Object obj) => Destroy(obj, 0);
        public static void Destroy(Object obj, float t)
        {
            if (obj is null || obj.destroyed) return;
            // The delay t is ignored, and every call queues the object in Engine.pendingDestroy
            // the same way, whereas Unity waits t seconds before destroying it.
            Engine.pendingDestroy.Add(obj);
        }
        public static void DestroyImmediate(Object obj)
        {
            if (obj is GameObject go) go.DestroyNow();
            else if (obj is Component c) c.gameObject.RemoveComponent(c);
            else if (!(obj is null)) obj.destroyed = true;
        }
        /// <summary>
        /// The body is empty here, while Unity moves the object so that it survives the loading of
        /// another scene.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        public static T FindObjectOfType<T>() where T : Object =>
            Engine.AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().FirstOrDefault();
    }

    public class ScriptableObject : Object { }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] bool active = true;
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name) : this(name, new Type[0]) { }
        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            var t = types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            t.Attach(this);
            Engine.roots.Add(this);
            foreach (var type in types)
                if (!typeof(Transform).IsAssignableFrom(type)) AddComponent(type);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => !destroyed && active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal void SetActiveSilently(bool value) => active = value;

        public void SetActive(bool value)
        {
            if (active == value) return;
            var before = Engine.ActiveStates(this);
            active = value;
            Engine.ApplyActiveChanges(before);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            // Only m_Type0 of each RequireComponent attribute is read, while Unity adds every type
            // the attribute lists, up to three.
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
            var c = (Component)Activator.CreateInstance(type, true);
            c.Attach(this);
            if (activeInHierarchy) Engine.Wake(c);
            return c;
        }
        internal void RemoveComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is Behaviour b && b.awoken)
            {
                if (activeInHierarchy && b.enabled) Engine.Send(b, "OnDisable");
                Engine.Send(b, "OnDestroy");
            }
            components.Remove(c);
            c.destroyed = true;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c));
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
            transform.SelfAndDescendants().Where(t => includeInactive || t.gameObject.activeInHierarchy)
                .SelectMany(t => t.gameObject.components.OfType<T>()).ToArray();

        public static GameObject Find(string name)
        {
            if (name.Contains('/'))
            {
                var first = name.Split('/')[0];
                foreach (var root in Engine.roots.ToArray())
                    if (root.name == first && root.activeInHierarchy)
                    {
                        var t = root.transform.Find(name.Substring(first.Length + 1));
                        if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                    }
                return null;
            }
            return Engine.AllObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        internal void DestroyNow()
        {
            if (destroyed) return;
            var subtree = transform.SelfAndDescendants().Select(t => t.gameObject).ToList();
            foreach (var g in subtree)
                foreach (var c in g.components.ToArray())
                    if (c is Behaviour b && b.awoken)
                    {
                        if (g.activeInHierarchy && b.enabled) Engine.Send(b, "OnDisable");
                        Engine.Send(b, "OnDestroy");
                    }
            transform.SetParent(null, false);
            Engine.roots.Remove(this);
            foreach (var g in subtree)
            {
                g.destroyed = true;
                foreach (var c in g.components) c.destroyed = true;
            }
        }
    }

    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string message) : base(message) { }
    }

    public class Component : Object
    {
        [NonSerialized] GameObject owner;
        internal virtual void Attach(GameObject go) { owner = go; go.components.Add(this); }

        public GameObject gameObject => owner;
        public Transform transform => owner?.transform;
        public override string name { get => owner?.name; set { if (owner != null) owner.name = value; } }
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        // As in Unity, a destroyed component can no longer be asked for its object's components.
        public Component GetComponent(Type type) => destroyed
            ? throw new MissingReferenceException("The object of type '" + GetType().Name + "' has been destroyed but you are still trying to access it.")
            : owner.GetComponent(type);
        /// <summary>
        /// Unlike GetComponent above, these two skip the destroyed check, so a destroyed component
        /// still answers through its former owner, where Unity throws MissingReferenceException.
        /// </summary>
        public T GetComponentInChildren<T>(bool includeInactive = false) => owner.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => owner.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        [NonSerialized] internal bool awoken, started;
        [NonSerialized] bool isEnabled = true;
        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (!awoken || !gameObject.activeInHierarchy) return;
                Engine.Send(this, value ? "OnEnable" : "OnDisable");
            }
        }
        internal void SetEnabledSilently(bool value) => isEnabled = value;
        public bool isActiveAndEnabled => !destroyed && isEnabled && awoken && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine(this, routine);
            Engine.coroutines.Add(co);
            co.Resume();
            return co;
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.stopped = true; }
    }

    // Copies a GameObject hierarchy the way Unity serializes it: every component's serialized fields
    // (for the project's scripts public and [SerializeField] fields; for the engine's own components
    // their whole state), with references into the hierarchy pointed at the copies and UnityEvents
    // given no runtime listeners.
    static class Cloner
    {
        static readonly Assembly engineAssembly = typeof(Object).Assembly;

        public static GameObject Clone(GameObject original, Transform parent, bool worldPositionStays)
        {
            var map = new Dictionary<Object, Object>();
            var copy = CopyTree(original, map);
            copy.name = original.name + "(Clone)";
            var before = Engine.ActiveStates(copy, assumeInactive: true);
            if (parent == null) Engine.roots.Add(copy);
            else
            {
                var holder = copy.transform;
                holder.SetParentSilently(parent);
                if (worldPositionStays) { holder.position = original.transform.position; holder.rotation = original.transform.rotation; }
            }
            foreach (var pair in map)
                if (pair.Key is Component src) CopyFields(src, (Component)pair.Value, map);
            Engine.ApplyActiveChanges(before);
            return copy;
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            Engine.roots.Remove(go);
            go.tag = src.tag;
            go.layer = src.layer;
            if (!src.activeSelf) go.SetActiveSilently(false);
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (var c in src.components.Skip(1))
            {
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.Attach(go);
                if (c is Behaviour b) ((Behaviour)cc).SetEnabledSilently(b.enabled);
                map[c] = cc;
            }
            go.transform.CopyLocal(src.transform);
            foreach (Transform child in src.transform)
                CopyTree(child.gameObject, map).transform.SetParentSilently(go.transform);
            return go;
        }

        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            for (var type = src.GetType(); type != null && type != typeof(Behaviour) && type != typeof(Component) && type != typeof(MonoBehaviour) && type != typeof(Transform) && type != typeof(RectTransform); type = type.BaseType)
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly && type.Assembly != engineAssembly) continue;
                    bool serialized = type.Assembly == engineAssembly || f.IsPublic || f.IsDefined(typeof(SerializeField));
                    if (!serialized || f.IsDefined(typeof(System.Runtime.CompilerServices.CompilerGeneratedAttribute)) && type.Assembly != engineAssembly) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map));
                }
        }

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                // The fresh event also keeps none of the source's persistent listeners, whereas
                // Unity copies those serialized listeners and drops only the ones added at
                // runtime.
                case UnityEventBase e: return Activator.CreateInstance(e.GetType());
                case Array a:
                    var arr = (Array)a.Clone();
                    for (int i = 0; i < arr.Length; i++) arr.SetValue(CopyValue(a.GetValue(i), map), i);
                    return arr;
                case IList list when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var l = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var item in list) l.Add(CopyValue(item, map));
                    return l;
                // Any other value, such as an instance of a [Serializable] class or a Dictionary
                // in a public field, ends up shared by reference between original and copy. Unity
                // gives the clone its own copy of a serializable class and does not serialize
                // dictionaries at all.
                default: return v;
            }
        }
    }
}
