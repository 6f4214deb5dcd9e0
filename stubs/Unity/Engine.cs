// Stand-in for the Unity player loop: frames with a fixed step, Time, Input as a host sets it,
// coroutines, mouse messages to 3D objects, deferred destroys; plus Application, Debug, GUIUtility,
// Event, AsyncOperation and the inspector attributes. `Engine` is the host's side of it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static float FrameTime = 1f / 60;
        public static event Action Updating;
        public static event Action EndOfFrame;
        public static event Action Resetting;
        public static readonly List<Exception> errors = new List<Exception>();

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static GameObject hovered, pressed;

        public static IEnumerable<GameObject> Roots => roots.ToArray();
        public static IEnumerable<GameObject> AllObjects() => roots.ToArray().SelectMany(r => r.transform.SelfAndDescendants()).Select(t => t.gameObject);
        static IEnumerable<Behaviour> Live() => AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Behaviour>()).ToList();

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++) Frame();
        }

        public static void Wait(float seconds)
        {
            for (float t = 0; t < seconds - 1e-4f; t += FrameTime) Frame();
        }

        public static void Reset()
        {
            foreach (var g in AllObjects().ToList()) { g.destroyed = true; foreach (var c in g.components) c.destroyed = true; }
            roots.Clear(); pendingDestroy.Clear(); coroutines.Clear(); errors.Clear();
            hovered = pressed = null;
            Time.Reset();
            Input.Reset();
            GUIUtility.systemCopyBuffer = "";
            Resetting?.Invoke();
        }

        static void Frame()
        {
            Time.Advance();
            Input.BeginFrame();
            foreach (var b in Live())
                if (b.isActiveAndEnabled && !b.started) { b.started = true; Send(b, "Start"); }
            MouseMessages();
            // Only Start, the mouse messages, Update and OnGUI reach behaviours in a frame here.
            // Unity also calls FixedUpdate and LateUpdate each frame, and no frame here sends
            // them.
            foreach (var b in Live()) if (b.isActiveAndEnabled) Send(b, "Update");
            RunCoroutines(false);
            Updating?.Invoke();
            // OnGUI runs once per frame here, with a Repaint event only. Unity calls it at least
            // twice per frame, with a Layout event before Repaint, and again for input events.
            Event.current = new Event { type = EventType.Repaint };
            foreach (var b in Live()) if (b.isActiveAndEnabled) Send(b, "OnGUI");
            RunCoroutines(true);
            EndOfFrame?.Invoke();
            foreach (var o in pendingDestroy.ToList())
            {
                if (o is GameObject g) g.DestroyNow();
                else if (o is Component c && !c.destroyed) c.gameObject.RemoveComponent(c);
                else o.destroyed = true;
            }
            pendingDestroy.Clear();
            Input.EndFrame();
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in coroutines.ToList()) co.Tick(endOfFrame);
            coroutines.RemoveAll(c => c.done);
        }

        // OnMouseEnter/Exit, OnMouseDown/Drag/Up/UpAsButton, from Camera.main through the mouse.
        static void MouseMessages()
        {
            GameObject over = null;
            var cam = Camera.main;
            if (cam != null && Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out var hit)) over = hit.collider.gameObject;
            if (hovered != null && hovered != over) SendAll(hovered, "OnMouseExit");
            if (over != null && hovered != over) SendAll(over, "OnMouseEnter");
            // No OnMouseOver is sent while the pointer stays on the same object; Unity sends it
            // every frame the mouse is over a collider.
            hovered = over;
            if (Input.GetMouseButtonDown(0) && over != null) { pressed = over; SendAll(over, "OnMouseDown"); }
            else if (Input.GetMouseButton(0) && pressed != null) SendAll(pressed, "OnMouseDrag");
            if (Input.GetMouseButtonUp(0) && pressed != null)
            {
                var p = pressed;
                pressed = null;
                SendAll(p, "OnMouseUp");
                if (p == over) SendAll(p, "OnMouseUpAsButton");
            }
        }

        public static void SendAll(GameObject go, string method)
        {
            if (go == null || !go.activeInHierarchy) return;
            foreach (var b in go.GetComponents<Behaviour>()) if (b.isActiveAndEnabled) Send(b, method);
        }

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static MethodInfo Find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            return methods[(type, name)] = m;
        }

        // Calls a message method as Unity does; an exception is logged and the frame goes on.
        public static void Send(Behaviour b, string method)
        {
            var m = Find(b.GetType(), method);
            if (m == null) return;
            // A Start that returns IEnumerator is only invoked here, so its iterator body never
            // runs. Unity starts such a Start as a coroutine.
            try { m.Invoke(b, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        internal static void Wake(Component c)
        {
            if (!(c is Behaviour b) || b.awoken) return;
            b.awoken = true;
            Send(b, "Awake");
            if (b.enabled && b.gameObject.activeInHierarchy && !b.destroyed) Send(b, "OnEnable");
        }

        internal static List<(GameObject, bool)> ActiveStates(GameObject go, bool assumeInactive = false) =>
            go.transform.SelfAndDescendants().Select(t => (t.gameObject, !assumeInactive && t.gameObject.activeInHierarchy)).ToList();

        internal static void ApplyActiveChanges(List<(GameObject, bool)> before)
        {
            foreach (var (go, was) in before)
            {
                bool now = go.activeInHierarchy;
                if (now == was) continue;
                foreach (var c in go.components.ToArray())
                {
                    if (!(c is Behaviour b) || c.destroyed) continue;
                    if (now)
                    {
                        if (!b.awoken) Wake(b);
                        else if (b.enabled && go.activeInHierarchy) Send(b, "OnEnable");
                    }
                    else if (b.awoken && b.enabled)
                    {
                        Send(b, "OnDisable");
                        foreach (var co in coroutines.Where(x => x.owner == b)) co.stopped = true;
                    }
                }
            }
        }
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        static float scale = 1;
        // Unity refuses a scale below 0 and keeps the one it had.
        public static float timeScale { get => scale; set { if (value >= 0) scale = value; } }
        public static int frameCount { get; private set; }
        internal static void Advance()
        {
            unscaledDeltaTime = Engine.FrameTime;
            // deltaTime is always FrameTime times timeScale here, unlike Unity, where it follows
            // the real time the last frame took.
            deltaTime = Engine.FrameTime * timeScale;
            unscaledTime += unscaledDeltaTime;
            time += deltaTime;
            frameCount++;
        }
        internal static void Reset() { time = deltaTime = unscaledTime = unscaledDeltaTime = 0; timeScale = 1; frameCount = 0; }
    }

    public enum KeyCode
    {
        A = 97, C = 99, D, E, Q = 113, S = 115, V = 118, W,
        F7 = 288, F8, F11 = 292, F12,
        RightControl = 305, LeftControl,
        Mouse0 = 323
    }

    // Input as the host sets it; GetKeyDown/Up and GetMouseButtonDown/Up compare with the last frame.
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), last = new HashSet<KeyCode>(), frameHeld = new HashSet<KeyCode>();
        static Vector3 mouse;
        static float scroll, frameScroll;

        public static void SetKey(KeyCode key, bool isHeld) { if (isHeld) held.Add(key); else held.Remove(key); }
        public static void SetMouseButton(int button, bool isHeld) => SetKey(KeyCode.Mouse0 + button, isHeld);
        public static void SetMousePosition(Vector3 position) => mouse = position;
        public static void SetScroll(float delta) => scroll = delta;

        internal static void BeginFrame()
        {
            frameHeld.Clear(); frameHeld.UnionWith(held);
            frameScroll = scroll; scroll = 0;
        }
        internal static void EndFrame() { last.Clear(); last.UnionWith(frameHeld); }
        internal static void Reset() { held.Clear(); last.Clear(); frameHeld.Clear(); mouse = Vector3.zero; scroll = frameScroll = 0; }

        public static bool GetKey(KeyCode key) => frameHeld.Contains(key);
        public static bool GetKeyDown(KeyCode key) => frameHeld.Contains(key) && !last.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !frameHeld.Contains(key) && last.Contains(key);
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);
        public static Vector3 mousePosition => mouse;
        /// <summary>
        /// The x part is always 0 here, while Unity reports horizontal scrolling in x.
        /// </summary>
        public static Vector2 mouseScrollDelta => new Vector2(0, frameScroll);
    }

    public class YieldInstruction { }
    public class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation : YieldInstruction
    {
        float value;
        public float progress => value;
        public bool isDone { get; private set; }
        public event Action<AsyncOperation> completed;
        // Host side: an operation is advanced and finished by whoever runs it.
        public void SetProgress(float p) => value = p;
        public void Complete() { value = 1; isDone = true; completed?.Invoke(this); }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object waitingFor;
        float resumeAt;
        int yieldedFrame;
        internal bool stopped, done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }

        internal void Tick(bool endOfFrame)
        {
            if (done) return;
            if (stopped || owner == null || !owner.gameObject.activeInHierarchy) { done = true; return; }
            switch (waitingFor)
            {
                case WaitForEndOfFrame _ when !endOfFrame: return;
                case WaitForEndOfFrame _: break;
                case WaitForSeconds _ when endOfFrame || Time.time < resumeAt: return;
                case AsyncOperation op when !op.isDone: return;
                case Coroutine co when !co.done: return;
                default: if (endOfFrame || Time.frameCount == yieldedFrame) return; break;
            }
            Resume();
        }

        internal void Resume()
        {
            while (stack.Count > 0)
            {
                bool more;
                try { more = stack.Peek().MoveNext(); }
                catch (Exception e) { Debug.LogException(e); done = true; return; }
                if (!more) { stack.Pop(); continue; }
                var y = stack.Peek().Current;
                if (y is IEnumerator nested) { stack.Push(nested); continue; }
                waitingFor = y;
                yieldedFrame = Time.frameCount;
                if (y is WaitForSeconds w) resumeAt = Time.time + w.seconds;
                return;
            }
            done = true;
        }
    }

    public static class Application
    {
        /// <summary>
        /// An empty, writable field here; in Unity it is a read-only path to the game's data
        /// folder.
        /// </summary>
        public static string dataPath = "";
        /// <summary>
        /// Always true here, unlike Unity, where it is false in the editor outside Play mode.
        /// </summary>
        public static bool isPlaying => true;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        /// <summary>
        /// Each exception is also kept in Engine.errors for the host; Unity's LogException only
        /// writes it to the log.
        /// </summary>
        public static void LogException(Exception e) { Engine.errors.Add(e); Console.WriteLine("Exception: " + e); }
    }

    public static class GUIUtility
    {
        /// <summary>
        /// A plain field here, not the system clipboard that Unity's property reads and writes.
        /// </summary>
        public static string systemCopyBuffer = "";
    }

    public enum EventType { Repaint }
    public class Event
    {
        public static Event current;
        public EventType type;
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    public class PropertyAttribute : Attribute { }
    public sealed class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
    public sealed class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }
    public sealed class ExecuteAlways : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}
