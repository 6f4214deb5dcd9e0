// Stand-in for UnityEngine.Resources: Load<GameObject>(name) builds the view
// Application.dataPath/Resources/<name>.xml, what a Unity prefab holds. One element per object: the element
// name is the component it carries (or GameObject), `name`, `components` (more, comma separated), `active`,
// `tag`, and other attributes set the same-named fields or properties (an object's name for a reference).
// Reference fields left empty bind to the first object of their name, as the prefab would.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static GameObject store;
        static Resources() => Engine.Resetting += () => { prefabs.Clear(); store = null; };

        /// <summary>
        /// Only a GameObject is ever built, so a T other than GameObject gets null here, even where
        /// Unity would return an asset of that type.
        /// </summary>
        public static T Load<T>(string path) where T : Object => Load(path) as T;
        public static Object Load(string path)
        {
            if (prefabs.TryGetValue(path, out var cached) && cached != null) return cached;
            var file = Path.Combine(Application.dataPath, "Resources", path + ".xml");
            if (!File.Exists(file)) return null;
            // Loaded prefab roots live under this inactive holder, so Find and FindObjectOfType
            // pass them over. It also means a loaded root's transform.parent is this holder,
            // whereas the root of a Unity prefab asset has no parent.
            if (store == null) { store = new GameObject("(prefabs)"); store.SetActive(false); }
            var links = new List<(Component, MemberInfo, string)>();
            var root = Build(XElement.Load(file), store.transform, false, links);
            var all = root.transform.SelfAndDescendants().ToList();
            foreach (var (c, m, target) in links)
                Assign(c, m, Reference(all, target, MemberType(m)) ?? throw new InvalidDataException($"view {path}: no {target} for {m.Name}"));
            foreach (var c in all.SelectMany(t => t.gameObject.components)) Bind(c, all);
            return prefabs[path] = root;
        }

        static GameObject Build(XElement e, Transform parent, bool ui, List<(Component, MemberInfo, string)> links)
        {
            var types = new List<Type>();
            if (e.Name.LocalName != "GameObject") types.Add(FindType(e.Name.LocalName));
            foreach (var n in ((string)e.Attribute("components") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries))
                types.Add(FindType(n.Trim()));
            ui |= types.Any(t => t.Namespace == "UnityEngine.UI" || t.Namespace == "TMPro" || t.Name.StartsWith("UI") || t == typeof(RectTransform));
            var go = new GameObject((string)e.Attribute("name") ?? e.Name.LocalName, ui ? new[] { typeof(RectTransform) } : new Type[0]);
            go.transform.SetParent(parent, false);
            var comps = types.Where(t => !typeof(Transform).IsAssignableFrom(t)).Select(t => go.GetComponent(t) ?? go.AddComponent(t)).ToList();
            comps.Add(go.transform);
            foreach (var a in e.Attributes())
            {
                if (a.Name == "name" || a.Name == "components") continue;
                if (a.Name == "active") { go.SetActive(bool.Parse(a.Value)); continue; }
                if (a.Name == "tag") { go.tag = a.Value; continue; }
                var target = comps.Select(c => (c, m: Member(c.GetType(), a.Name.LocalName))).FirstOrDefault(x => x.m != null);
                if (target.m == null) throw new InvalidDataException($"view {go.name}: no member {a.Name}");
                var type = MemberType(target.m);
                if (typeof(Object).IsAssignableFrom(type)) links.Add((target.c, target.m, a.Value));
                else Assign(target.c, target.m, Parse(a.Value, type));
            }
            foreach (var child in e.Elements()) Build(child, go.transform, ui, links);
            return go;
        }

        // [SerializeField] and public reference fields left empty point at the object of the same name.
        static void Bind(Component c, List<Transform> all)
        {
            for (var t = c.GetType(); t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic && !f.IsNotSerialized || f.IsDefined(typeof(SerializeField))) && typeof(Object).IsAssignableFrom(f.FieldType) && (Object)f.GetValue(c) == null)
                    {
                        var v = Reference(all, f.Name, f.FieldType);
                        if (v != null) f.SetValue(c, v);
                    }
        }

        static Object Reference(List<Transform> all, string name, Type type)
        {
            var t = all.FirstOrDefault(x => x.name == name);
            if (t == null) return null;
            return type == typeof(GameObject) ? t.gameObject : t.GetComponent(type);
        }

        static MemberInfo Member(Type type, string name) =>
            (MemberInfo)type.GetProperty(name, BindingFlags.Instance | BindingFlags.Public) is PropertyInfo p && p.CanWrite ? p
            : type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy);
        static Type MemberType(MemberInfo m) => m is PropertyInfo p ? p.PropertyType : ((FieldInfo)m).FieldType;
        static void Assign(Component c, MemberInfo m, object v)
        {
            if (m is PropertyInfo p) p.SetValue(c, v); else ((FieldInfo)m).SetValue(c, v);
        }

        static object Parse(string s, Type type)
        {
            float[] F() => s.Split(',').Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray();
            if (type == typeof(string)) return s;
            if (type == typeof(bool)) return bool.Parse(s);
            if (type == typeof(int)) return int.Parse(s);
            if (type == typeof(float)) return float.Parse(s, CultureInfo.InvariantCulture);
            if (type == typeof(Vector2)) { var f = F(); return new Vector2(f[0], f[1]); }
            if (type == typeof(Vector3)) { var f = F(); return new Vector3(f[0], f[1], f[2]); }
            if (type == typeof(Color))
            {
                if (s.StartsWith("#"))
                {
                    float H(int i) => Convert.ToInt32(s.Substring(i, 2), 16) / 255f;
                    return new Color(H(1), H(3), H(5), s.Length > 7 ? H(7) : 1);
                }
                var f = F(); return new Color(f[0], f[1], f[2], f.Length > 3 ? f[3] : 1);
            }
            if (type.IsEnum) return Enum.Parse(type, s);
            throw new InvalidDataException("view: cannot read " + type.Name);
        }

        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        static Type FindType(string name)
        {
            if (types.TryGetValue(name, out var t)) return t;
            t = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException) { return new Type[0]; } })
                .FirstOrDefault(x => x.Name == name && typeof(Component).IsAssignableFrom(x));
            return types[name] = t ?? throw new InvalidDataException("view: no component " + name);
        }
    }
}
