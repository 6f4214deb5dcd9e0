// The start: does the engine's part of the scene (cameras, background, model, launcher), then runs frames
// and reads typed commands from standard input, one a line. See README.md for the commands.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using QFramework;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Start
{
    static void Main()
    {
        // Climbs parent folders from the build output until one holds Program.sln; that folder's
        // src becomes Application.dataPath.
        var root = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(root, "Program.sln"))) root = Path.GetDirectoryName(root);
        Application.dataPath = Path.Combine(root, "src");
        BuildScene();
        // One frame runs before "ready" is printed, so the scene just built has stepped once
        // before the first command is read.
        Engine.Step();
        Console.WriteLine("ready");
        string line;
        // Reading stops at the end of input or at a line that trims to "quit"; a command that
        // throws prints "error: " and its message, and the loop goes on.
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            try { Command(line); }
            catch (Exception e) { Console.WriteLine("error: " + e.Message); }
        }
    }

    // Runs one typed command, then a frame.
    public static void Command(string line)
    {
        // At most four parts, so the fourth keeps the rest of the line with its spaces. For
        // example, "open UIX {"a": 1, "b": 2}" gives "open", "UIX", "{"a":" and "1, "b": 2}". A
        // blank line returns without a frame.
        var a = line.Trim().Split(' ', 4, StringSplitOptions.RemoveEmptyEntries);
        if (a.Length == 0) return;
        Run(a, line.Trim());
        Engine.Step();
    }

    /// <summary>
    /// Each camera object is built inactive and switched on only after all its components are
    /// added, so their Awake runs with the references already set, such as the DrawController's
    /// lineRenderer. Both cameras carry the MainCamera tag.
    /// </summary>
    public static void BuildScene()
    {
        var viewer = new GameObject("Main Camera") { tag = "MainCamera" };
        viewer.SetActive(false);
        viewer.AddComponent<Camera>();
        viewer.AddComponent<Show3DCamera>();
        viewer.AddComponent<ScreenShotPainter>();
        var draw = new GameObject("DrawCamera");
        draw.transform.SetParent(viewer.transform, false);
        draw.AddComponent<Camera>();
        var line = new GameObject("Line").AddComponent<LineRenderer>();
        line.transform.SetParent(draw.transform, false);
        draw.AddComponent<DrawController>().lineRenderer = line;
        viewer.SetActive(true);

        var free = new GameObject("Free Camera") { tag = "MainCamera" };
        free.SetActive(false);
        free.AddComponent<Camera>();
        free.AddComponent<CharacterController>();
        free.AddComponent<FreeCameraController>();
        free.SetActive(true);

        var bg = new GameObject("UIBg", typeof(RectTransform));
        bg.SetActive(false);
        var uiBg = bg.AddComponent<UIBg>();
        uiBg.bg = bg.AddComponent<Image>();
        uiBg.sprites = new[] { new Color(0.5f, 0.5f, 0.5f), new Color(0.2f, 0.3f, 0.5f) }.Select(Placeholder).ToList();
        bg.SetActive(true);

        // Instantiate names the copy "Model(Clone)", so it is renamed to let paths starting with
        // "Model" reach it.
        UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Model")).name = "Model";
        new GameObject("Launcher").AddComponent<Launcher>();
    }

    /// <summary>
    /// Fills the 16 pixels of a 4x4 texture with one colour: pixel i goes to column i % 4 and row i
    /// / 4, so i = 5 lands on (1, 1). The sprite's pivot is its centre.
    /// </summary>
    static Sprite Placeholder(Color c)
    {
        var t = new Texture2D(4, 4);
        for (int i = 0; i < 16; i++) t.SetPixel(i % 4, i / 4, c);
        return Sprite.Create(t, new UnityEngine.Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
    }

    static void Run(string[] a, string line)
    {
        // Invariant culture, so "0.5" parses the same under any locale.
        float F(int i) => float.Parse(a[i], CultureInfo.InvariantCulture);
        switch (a[0])
        {
            case "click":
                var clicked = Find(a[1]);
                // UI objects are clicked through Pointer. Scene objects get a real press: the
                // mouse moves to their screen point and the button is held for one frame. The
                // release is then seen in the frame Command runs afterwards.
                if (clicked.transform is RectTransform) { Pointer.Click(clicked); break; }
                Input.SetMousePosition(ScreenPoint(clicked));
                Input.SetMouseButton(0, true); Engine.Step(); Input.SetMouseButton(0, false);
                break;
            // The value is everything after the path in the trimmed line, spaces kept: "set
            // Panel/Input hello world" gives "hello world".
            case "set": Set(Find(a[1]), line.Substring(line.IndexOf(a[1]) + a[1].Length).Trim()); break;
            case "key":
                // Key names match case-insensitively, so "space" gives KeyCode.Space. The key is
                // held for exactly one frame.
                var key = Enum.Parse<KeyCode>(a[1], true);
                Input.SetKey(key, true); Engine.Step(); Input.SetKey(key, false); break;
            case "mouse":
                Input.SetMousePosition(new Vector3(F(1), F(2)));
                // A fourth word "down" presses the left button and any other word releases it.
                // Without a fourth word the button stays as it was.
                if (a.Length > 3) Input.SetMouseButton(0, a[3] == "down");
                break;
            case "drag":
                var go = Find(a[1]);
                // Drags from the object's screen point to the typed x, y.
                Pointer.Drag(go, ScreenPoint(go), new Vector2(F(2), F(3)), 5); break;
            case "hover":
                var target = Find(a[1]);
                if (target.transform is RectTransform) Pointer.Enter(target);
                else Input.SetMousePosition(Camera.main.WorldToScreenPoint(target.transform.position));
                break;
            case "leave":
                var left = Find(a[1]);
                if (left.transform is RectTransform) Pointer.Exit(left);
                else Input.SetMousePosition(new Vector3(-1, -1));
                break;
            // The JSON is the rest of the line after the panel name, and only when a third word
            // exists.
            case "open": Open(a[1], a.Length > 2 ? line.Substring(line.IndexOf(a[1]) + a[1].Length) : null); break;
            case "dialog": NativeDialogs.SetAnswer(a.Length > 1 ? a[1] : null); break;
            case "wait": Engine.Wait(F(1)); break;
            case "show":
                // With no path, every root except "(prefabs)" is printed.
                foreach (var r in a.Length > 1 ? new[] { Find(a[1]) } : Engine.Roots.Where(g => g.name != "(prefabs)").ToArray()) Show(r.transform, "");
                break;
            default: Console.WriteLine("unknown command: " + a[0]); break;
        }
    }

    // A path from a root object, or from any object named by its first part (active ones first).
    public static GameObject Find(string path)
    {
        // "UIMain/Panel/Btn" splits into "UIMain", looked up among all objects, and "Panel/Btn",
        // resolved under each candidate with Transform.Find.
        var parts = path.Split('/', 2);
        // OrderBy is stable, so objects of the same activity keep the order AllObjects gives.
        var candidates = Engine.AllObjects().Where(g => g.name == parts[0]).OrderBy(g => g.activeInHierarchy ? 0 : 1);
        foreach (var g in candidates)
        {
            var t = parts.Length > 1 ? g.transform.Find(parts[1]) : g.transform;
            if (t != null) return t.gameObject;
        }
        throw new ArgumentException("no object " + path);
    }

    /// <summary>
    /// A RectTransform's world position is taken as the screen point. Other objects are projected
    /// through Camera.main.
    /// </summary>
    static Vector2 ScreenPoint(GameObject go) =>
        go.transform is RectTransform ? (Vector2)go.transform.position : (Vector2)Camera.main.WorldToScreenPoint(go.transform.position);

    static void Set(GameObject go, string value)
    {
        // The first matching component decides the meaning: Toggle takes true or false, Slider a
        // number, TMP_InputField text typed in. Otherwise the value sets the object active or
        // inactive.
        if (go.GetComponent<Toggle>() is Toggle t) t.isOn = bool.Parse(value);
        else if (go.GetComponent<Slider>() is Slider s) s.value = float.Parse(value, CultureInfo.InvariantCulture);
        else if (go.GetComponent<TMP_InputField>() is TMP_InputField f) f.Type(value);
        else go.SetActive(bool.Parse(value));
    }

    static void Open(string panel, string json)
    {
        // The panel type is looked up in Launcher's assembly. Its data type is the panel name plus
        // "Data", so "UIBody3D" pairs with UIBody3DData. JSON is ignored when no such type exists.
        var type = typeof(Launcher).Assembly.GetType("QFramework.Example." + panel) ?? throw new ArgumentException("no panel " + panel);
        var dataType = typeof(Launcher).Assembly.GetType("QFramework.Example." + panel + "Data");
        var data = json != null && dataType != null ? (IUIData)JsonConvert.DeserializeObject(json, dataType) : null;
        // OpenPanelAsync is generic, so it is closed over the runtime type by reflection. The
        // enumerator it returns runs as a global action.
        var open = typeof(UIKit).GetMethod(nameof(UIKit.OpenPanelAsync)).MakeGenericMethod(type);
        ((System.Collections.IEnumerator)open.Invoke(null, new object[] { UILevel.Common, data })).ToAction().StartGlobal();
    }

    static void Show(Transform t, string indent)
    {
        // Inactive objects are skipped together with their whole subtree.
        if (!t.gameObject.activeInHierarchy) return;
        var s = indent + t.name;
        // Text belonging to an input field is printed as input= instead of in quotes.
        if (t.GetComponent<TMP_Text>() is TMP_Text text && !(t.GetComponent<TMP_InputField>() is object)) s += $" \"{text.text}\"";
        if (t.GetComponent<TMP_InputField>() is TMP_InputField input) s += $" input=\"{input.text}\"";
        if (t.GetComponent<Toggle>() is Toggle toggle) s += " isOn=" + toggle.isOn;
        if (t.GetComponent<Slider>() is Slider slider) s += " value=" + slider.value;
        if (!(t is RectTransform)) s += " position=" + t.position;
        Console.WriteLine(s);
        foreach (Transform c in t) Show(c, indent + "  ");
    }
}
