// Stand-in for UnityEngine's camera, physics and rendering objects, without rendering: a perspective
// Camera, Physics.Raycast against BoxCollider/MeshCollider bounds, CharacterController, Renderer and
// Material state, Shader by name, Mesh and LineRenderer points, AudioClip, and UnityWebRequest on files.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60, nearClipPlane = 0.3f;

        public static Camera main => Engine.AllObjects()
            .Where(g => g.activeInHierarchy && g.tag == "MainCamera").Select(g => g.GetComponent<Camera>())
            .FirstOrDefault(c => c != null && c.enabled);
        public float aspect => Screen.width / (float)Screen.height;
        float TanHalf => Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);

        Vector3 ViewPoint(Vector3 screen, float z) => new Vector3(
            (screen.x / Screen.width * 2 - 1) * TanHalf * aspect * z, (screen.y / Screen.height * 2 - 1) * TanHalf * z, z);

        public Ray ScreenPointToRay(Vector3 pos)
        {
            var dir = transform.TransformDirection(ViewPoint(pos, 1));
            return new Ray(transform.position + dir * nearClipPlane, dir);
        }
        public Vector3 ScreenToWorldPoint(Vector3 pos) => transform.position + transform.TransformDirection(ViewPoint(pos, pos.z));
        public Vector3 WorldToScreenPoint(Vector3 pos)
        {
            var v = transform.InverseTransformDirection(pos - transform.position);
            if (Mathf.Approximately(v.z, 0)) return new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
            return new Vector3((v.x / (v.z * TanHalf * aspect) + 1) / 2 * Screen.width, (v.y / (v.z * TanHalf) + 1) / 2 * Screen.height, v.z);
        }
    }

    public struct RaycastHit
    {
        public float distance;
        public Collider collider;
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hit) => Raycast(ray, out hit, float.PositiveInfinity);
        /// <summary>
        /// layerMask is ignored, so every enabled collider on an active object is tested, whereas
        /// Unity skips colliders whose layer is outside the mask.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask = -1)
        {
            hit = default;
            bool found = false;
            foreach (var c in Engine.AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Collider>()))
            {
                if (!c.enabled || !(c.LocalBounds is Bounds b)) continue;
                var t = c.transform;
                var origin = t.InverseTransformPoint(ray.origin);
                var dir = t.InverseTransformPoint(ray.origin + ray.direction) - origin;
                // Only a box in the collider's local space is tested here: a MeshCollider is hit
                // anywhere inside its mesh bounds and a CharacterController, having no bounds, is
                // never hit, unlike Unity, which tests the mesh triangles and the controller's
                // capsule.
                if (!b.IntersectRay(new Ray(origin, dir), out float d)) continue;
                var point = t.TransformPoint(origin + dir.normalized * d);
                float dist = Vector3.Distance(ray.origin, point);
                if (dist > maxDistance || found && dist >= hit.distance) continue;
                hit = new RaycastHit { distance = dist, collider = c };
                found = true;
            }
            return found;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        internal virtual Bounds? LocalBounds => null;
    }
    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero, size = Vector3.one;
        internal override Bounds? LocalBounds => new Bounds(center, size);
    }
    public class MeshCollider : Collider
    {
        Mesh mesh;
        public Mesh sharedMesh { get => mesh ?? (mesh = GetComponent<MeshFilter>()?.sharedMesh); set => mesh = value; }
        internal override Bounds? LocalBounds => sharedMesh?.bounds;
    }
    [Flags] public enum CollisionFlags { None = 0 }
    public class CharacterController : Collider
    {
        /// <summary>
        /// Moves by motion with no collision and always returns None, unlike Unity, which slides
        /// the controller against colliders and reports the sides it touched.
        /// </summary>
        public CollisionFlags Move(Vector3 motion) { transform.position += motion; return CollisionFlags.None; }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        public static Shader Find(string name)
        {
            // Any name yields a shader here, made on first request and cached, whereas Unity
            // returns null for a shader it cannot find.
            if (!shaders.TryGetValue(name, out var s)) shaders[name] = s = new Shader { name = name };
            return s;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        readonly HashSet<string> keywords = new HashSet<string>();
        public Shader shader;
        public int renderQueue = 2000;

        public Material(Shader shader) { this.shader = shader; name = shader?.name; }
        public Material(Material source)
        {
            shader = source.shader; renderQueue = source.renderQueue; name = source.name;
            foreach (var p in source.props) props[p.Key] = p.Value;
            keywords.UnionWith(source.keywords);
        }

        T Get<T>(string key, T fallback) => props.TryGetValue(key, out var v) && v is T t ? t : fallback;
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public void SetColor(string name, Color value) => props[name] = value;
        public Color GetColor(string name) => Get(name, Color.white);
        public void SetFloat(string name, float value) => props[name] = value;
        public float GetFloat(string name) => Get(name, 0f);
        public void SetTexture(string name, Texture value) => props[name] = value;
        public Texture GetTexture(string name) => Get<Texture>(name, null);
        public void EnableKeyword(string keyword) => keywords.Add(keyword);
        public void DisableKeyword(string keyword) => keywords.Remove(keyword);
        public bool IsKeywordEnabled(string keyword) => keywords.Contains(keyword);
    }

    public class Mesh : Object
    {
        Vector3[] verts = new Vector3[0];
        public Bounds bounds;
        public Vector3[] vertices { get => verts; set { verts = value; RecalculateBounds(); } }
        public void RecalculateBounds()
        {
            if (verts.Length == 0) { bounds = default; return; }
            bounds = new Bounds(verts[0], Vector3.zero);
            foreach (var v in verts) bounds.Encapsulate(v);
        }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
    }

    public class Renderer : Component
    {
        [NonSerialized] Material instance;
        public Material sharedMaterial;
        public Material material
        {
            get
            {
                if (instance == null && sharedMaterial != null) instance = sharedMaterial = new Material(sharedMaterial);
                return instance;
            }
            set { instance = sharedMaterial = value; }
        }
    }

    public class MeshRenderer : Renderer
    {
        /// <summary>
        /// A new MeshRenderer starts with a Lit material here, whereas in Unity a newly added
        /// MeshRenderer has no material.
        /// </summary>
        public MeshRenderer() { sharedMaterial = new Material(Shader.Find("Universal Render Pipeline/Lit")); }
    }

    public class LineRenderer : Renderer
    {
        public Vector3[] points = new Vector3[0];
        public bool useWorldSpace = true;
        public int positionCount { get => points.Length; set => Array.Resize(ref points, value); }
        // Bakes the line's points into the mesh in this object's local space.
        public void BakeMesh(Mesh mesh, Camera camera, bool useTransform = false) =>
            mesh.vertices = points.Select(p => useWorldSpace ? transform.InverseTransformPoint(p) : p).ToArray();
    }

    public class AudioClip : Object
    {
        public int samples { get; private set; }
        public int frequency { get; private set; }
        public float length => frequency == 0 ? 0 : samples / (float)frequency;
        /// <summary>
        /// channels and stream are ignored and not kept, whereas a Unity clip keeps its channel
        /// count.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, frequency = frequency };
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public byte[] data { get; internal set; }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    // Reads a local file (path or file:// URL); a missing file gives an error.
    public class UnityWebRequest : IDisposable
    {
        public string url { get; private set; }
        public string error { get; private set; }
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();
        public static UnityWebRequest Get(string uri) => new UnityWebRequest { url = uri };

        /// <summary>
        /// The file is read at once and the returned operation is already finished, whereas Unity
        /// sends the request and completes it in a later frame.
        /// </summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var path = url.StartsWith("file://") ? url.Substring(7) : url;
            try { downloadHandler.data = System.IO.File.ReadAllBytes(path); }
            catch (Exception e) { error = "Cannot connect to destination host: " + e.Message; }
            var op = new UnityWebRequestAsyncOperation();
            op.Complete();
            return op;
        }
        public void Dispose() { }
    }
}
