/*
 * Builds each component on bare GameObjects, drives it through keys, pointer events, global events
 * or direct calls, steps the engine and checks the effect. Make keeps the object inactive while
 * setup runs, so Awake and OnEnable see the configured fields, and SetField reaches private
 * serialized fields by reflection. Press holds keys for one frame and releases them in the next,
 * so a key-down handler fires once per call. DragScene and MouseDrag share a camera ten units back
 * and a disabled Show3DCamera whose lockMove tells whether a drag locked the viewer.
 */
using System.Linq;
using QFramework;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// The project's stand-alone components.
public class ComponentTests : EngineTest
{
    static void Press(params KeyCode[] keys)
    {
        foreach (var k in keys) Input.SetKey(k, true);
        Engine.Step();
        foreach (var k in keys) Input.SetKey(k, false);
        Engine.Step();
    }

    static void SetField(object target, string field, object value) =>
        target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).SetValue(target, value);

    // Builds an object inactive, so that fields are set before Awake, as the inspector would.
    static T Make<T>(string name, System.Action<T> setup = null, params System.Type[] more) where T : Component
    {
        var go = new GameObject(name, more);
        go.SetActive(false);
        // T is reused when it is one of the more components; otherwise it is added to the still
        // inactive object.
        var c = go.GetComponent<T>() ?? go.AddComponent<T>();
        setup?.Invoke(c);
        go.SetActive(true);
        return c;
    }

    static Camera MainCamera(Vector3 position)
    {
        var cam = new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
        cam.transform.position = position;
        return cam;
    }

    [Fact]
    public void TimeScaleHotkeysAndTransformCopyPaste()
    {
        var tsc = new GameObject("TimeScale").AddComponent<TimeScaleController>();
        // Adding the component leaves its object inactive, so it is activated before the hotkeys
        // are tried.
        Assert.False(tsc.gameObject.activeSelf);
        tsc.gameObject.SetActive(true);
        // F8 sets the time scale to 2 and F11 to 0; F7 at 0, and F12 followed by F7, both leave it
        // at 0.
        Press(KeyCode.F8);
        Engine.Step();
        Assert.Equal(2, Time.timeScale);
        Press(KeyCode.F11);
        Engine.Step();
        Assert.Equal(0, Time.timeScale);
        Press(KeyCode.F7);
        Engine.Step();
        Assert.Equal(0, Time.timeScale);
        Press(KeyCode.F12);
        Press(KeyCode.F7);
        Engine.Step();
        Assert.Equal(0, Time.timeScale);

        tsc.transform.position = new Vector3(1, 2, 3);
        tsc.transform.eulerAngles = new Vector3(0, 90, 0);
        // Ctrl+C writes the position in Vector3's two-decimal text, then a | and the rotation;
        // Ctrl+V with the other Ctrl key reads both parts back.
        Press(KeyCode.LeftControl, KeyCode.C);
        Assert.StartsWith("(1.00, 2.00, 3.00)|(", GUIUtility.systemCopyBuffer);
        tsc.transform.position = Vector3.zero;
        tsc.transform.eulerAngles = Vector3.zero;
        Press(KeyCode.RightControl, KeyCode.V);
        Assert.Equal(new Vector3(1, 2, 3), tsc.transform.position);
        Assert.Equal(90, tsc.transform.eulerAngles.y, 2);
    }

    [Fact]
    public void PasteWithoutSeparatorLeavesTheTransform()
    {
        var tsc = new GameObject("TimeScale").AddComponent<TimeScaleController>();
        tsc.gameObject.SetActive(true);
        // Text with no | separator is ignored on paste, leaving the position at zero.
        GUIUtility.systemCopyBuffer = "4,5,6";
        Press(KeyCode.LeftControl, KeyCode.V);
        Assert.Equal(Vector3.zero, tsc.transform.position);
    }

    [Fact]
    public void DrawControllerStacksLinesAndCameras()
    {
        var line = new GameObject("Line").AddComponent<LineRenderer>();
        // typeof(Camera) supplies the camera exposed as draw.self, and lineRenderer is set before
        // Awake gives its material the Sprites/Default shader.
        var draw = Make<DrawController>("DrawCamera", d => d.lineRenderer = line, typeof(Camera));
        Assert.Equal("Sprites/Default", line.material.shader.name);
        Assert.Same(draw, DrawController.instance);
        Engine.Step();
        Assert.False(draw.gameObject.activeSelf);

        var first = draw.LineRendererFactory();
        var second = draw.LineRendererFactory();
        second.positionCount = 2;
        Assert.Equal(2, draw.transform.childCount);
        // Remove acts on the newest line: its points are cleared at once and its object destroyed
        // at frame end, so second is null only after the step while first remains.
        draw.Remove();
        Assert.Equal(0, second.positionCount);
        Engine.Step();
        Assert.True(second == null);
        Assert.False(first == null);
        // Clear followed by Remove leaves no line children once the frame ends.
        draw.Clear();
        draw.Remove();
        Engine.Step();
        Assert.Equal(0, draw.transform.childCount);

        var main = MainCamera(Vector3.zero);
        DrawController.SetupCameraStack(draw.self, main);
        // Stacking the same camera twice keeps a single entry.
        DrawController.SetupCameraStack(draw.self, main);
        Assert.Equal(new[] { draw.self }, main.GetComponent<UnityEngine.Rendering.Universal.UniversalAdditionalCameraData>().cameraStack);
    }

    [Fact]
    public void LineRendererToMeshGivesTheLineACollider()
    {
        var cam = MainCamera(new Vector3(0, 0, -10));
        var bake = Make<LineRendererToMesh>("Line", null, typeof(LineRenderer));
        bake.lineRenderer.points = new[] { new Vector3(-2, 0, 0), new Vector3(2, 0.5f, 0) };
        // (1, 0.25, 0) lies near the segment from (-2, 0, 0) to (2, 0.5, 0); the ray through it
        // hits nothing until BakeMesh gives the line a MeshCollider.
        Assert.False(Physics.Raycast(cam.ScreenPointToRay(cam.WorldToScreenPoint(new Vector3(1, 0.25f, 0))), out _));
        bake.BakeMesh();
        Assert.True(Physics.Raycast(cam.ScreenPointToRay(cam.WorldToScreenPoint(new Vector3(1, 0.25f, 0))), out var hit));
        Assert.Same(bake.meshCollider, hit.collider);
    }

    static (Camera, GameObject) DragScene()
    {
        var cam = MainCamera(new Vector3(0, 0, -10));
        // Disabled so its camera control stays idle; the tests use it for Show3DCamera.instance
        // and its lockMove.
        new GameObject("Viewer").AddComponent<Show3DCamera>().enabled = false;
        var part = new GameObject("Part");
        part.AddComponent<BoxCollider>();
        return (cam, part);
    }

    // Gives whether the viewer camera was locked while the button was held.
    static bool MouseDrag(Camera cam, GameObject go, Vector3 by)
    {
        // Screen points come from world positions, so a drag by (2, 1, 0) ends over the spot the
        // part should reach.
        var from = cam.WorldToScreenPoint(go.transform.position);
        Input.SetMousePosition(from);
        Input.SetMouseButton(0, true);
        Engine.Step();
        Input.SetMousePosition(cam.WorldToScreenPoint(go.transform.position + by));
        Engine.Step();
        // Read while the button is still down, before the release unlocks the viewer.
        bool locked = Show3DCamera.instance.lockMove;
        Input.SetMouseButton(0, false);
        Engine.Step();
        return locked;
    }

    [Fact]
    public void ObjDragMovesOnlyWhenOnAndReturnsOnDoubleClick()
    {
        var (cam, part) = DragScene();
        var drag = part.AddComponent<ObjDrag>();
        IObjDrag objDrag = drag;
        GameObject ended = null;
        objDrag.OnDragEnd.AddListener(g => ended = g);
        Engine.Step();
        // With isOn false the drag moves nothing and fires no OnDragEnd.
        MouseDrag(cam, part, new Vector3(2, 1, 0));
        Assert.Equal(Vector3.zero, part.transform.position);
        Assert.Null(ended);

        objDrag.isOn = true;
        // Switched on, the drag locks the viewer while held, leaves the part at (2, 1, 0), fires
        // OnDragEnd with the part and unlocks on release.
        Assert.True(MouseDrag(cam, part, new Vector3(2, 1, 0)));
        Near(new Vector3(2, 1, 0), part.transform.position);
        Assert.Same(part, ended);
        Assert.False(Show3DCamera.instance.lockMove);

        // A double click sends the part back to its start within 0.2 s.
        objDrag.OnDoubleClick();
        Engine.Wait(0.2f);
        Assert.Equal(Vector3.zero, part.transform.position);
    }

    [Fact]
    public void TuringDraggableUnlocksOnTheDragChangedEvent()
    {
        var (cam, part) = DragScene();
        var turing = part.AddComponent<TuringDraggableEx>();
        part.AddComponent<Test>();
        IObjDrag objDrag = turing;
        GameObject ended = null;
        objDrag.OnDragEnd.AddListener(g => ended = g);
        Engine.Step();
        var at = (Vector2)cam.WorldToScreenPoint(Vector3.zero);
        // Pointer events drag the part 100 pixels right; until OnBody3DDragChanged arrives it
        // stays put.
        Pointer.Drag(part, at, new Vector2(100, 0));
        Assert.Equal(Vector3.zero, part.transform.position);
        Assert.Null(ended);

        TypeEventSystem.Global.Send<OnBody3DDragChanged>();
        Assert.True(objDrag.isOn);
        Pointer.Drag(part, at, new Vector2(100, 0));
        Assert.True(part.transform.position.x > 0.5f);
        // The move stays in the z = 0 plane.
        Assert.Equal(0, part.transform.position.z, 3);
        Assert.Same(part, ended);

        objDrag.OnDoubleClick();
        Engine.Wait(0.2f);
        Assert.Equal(Vector3.zero, part.transform.position);

        // Sending the event after the part is destroyed must not throw.
        Object.Destroy(part);
        Engine.Step();
        TypeEventSystem.Global.Send<OnBody3DDragChanged>();
    }

    [Fact]
    public void ObjectColorToggleKeepsAlphaAndTexture()
    {
        var texture = new Texture2D(2, 2);
        var renderer = new GameObject("Part").AddComponent<MeshRenderer>();
        renderer.material.color = new Color(1, 0, 0, 0.5f);
        renderer.material.mainTexture = texture;
        var toggle = renderer.gameObject.AddComponent<ObjectColorToggle>();

        // The on colour replaces the RGB but keeps the material's 0.5 alpha and removes the
        // texture; hovering while on changes nothing.
        toggle.SetColor(ObjectColorToggle.State.On);
        Assert.Equal(new Color(0.3372549f, 1, 0.627451f, 0.5f), renderer.material.color);
        Assert.Null(renderer.material.mainTexture);
        toggle.OnHover(true);
        Assert.Equal(new Color(0.3372549f, 1, 0.627451f, 0.5f), renderer.material.color);

        // Off restores the original colour and texture; hover tints with the hover colour, again
        // at 0.5 alpha, and un-hover restores the original.
        toggle.SetColor(ObjectColorToggle.State.Off);
        Assert.Equal(new Color(1, 0, 0, 0.5f), renderer.material.color);
        Assert.Same(texture, renderer.material.mainTexture);
        toggle.OnHover(true);
        Assert.Equal(new Color(0.7254902f, 1, 0.84313726f, 0.5f), renderer.material.color);
        toggle.OnHover(false);
        Assert.Equal(new Color(1, 0, 0, 0.5f), renderer.material.color);
        Assert.Same(texture, renderer.material.mainTexture);

        // Switching on and off while hovered still gets the original texture back.
        toggle.OnHover(true);
        toggle.SetColor(ObjectColorToggle.State.On);
        toggle.SetColor(ObjectColorToggle.State.Off);
        Assert.Same(texture, renderer.material.mainTexture);
    }

    [Fact]
    public void MouseOverItemShowsItsObjectsWhilePointed()
    {
        var shown = new GameObject("Tip", typeof(RectTransform));
        var item = Make<MouseOverItem>("Item", m => m.objs = new System.Collections.Generic.List<GameObject> { shown }, typeof(RectTransform));
        // The listed objects are hidden as soon as the item is set up, shown on pointer enter and
        // hidden again on exit.
        Assert.False(shown.activeSelf);
        Pointer.Enter(item.gameObject);
        Assert.True(shown.activeSelf);
        Pointer.Exit(item.gameObject);
        Assert.False(shown.activeSelf);
    }

    [Fact]
    public void FontColorItemSetsTheGlowOnItsOwnMaterial()
    {
        // A second text checks that the glow goes only to this text's own font material.
        var other = new GameObject("Other").AddComponent<TextMeshProUGUI>();
        var text = Make<FontColorItem>("Text", f => { f.Glowcolor = new Color(1, 0, 0); f.offset = 0.1f; f.inner = 0.2f; f.outer = 0.3f; f.power = 0.4f; }, typeof(TextMeshProUGUI));
        var mat = text.GetComponent<TextMeshProUGUI>().fontMaterial;
        Assert.Equal(new Color(1, 0, 0), mat.GetColor("_GlowColor"));
        // Each glow setting lands in its shader property, in the order offset, inner, outer,
        // power.
        Assert.Equal(new[] { 0.1f, 0.2f, 0.3f, 0.4f }, new[] { "_GlowOffset", "_GlowInner", "_GlowOuter", "_GlowPower" }.Select(mat.GetFloat));
        Assert.True(mat.IsKeywordEnabled("GLOW_ON"));
        Assert.False(other.fontMaterial.IsKeywordEnabled("GLOW_ON"));
    }

    [Theory]
    [InlineData(false, 2)]
    [InlineData(true, 0)]
    public void FrameAnimationPlaysFramesInOrder(bool loop, int lastFrame)
    {
        var sprites = Enumerable.Range(0, 3).Select(_ => Sprite.Create(new Texture2D(1, 1), new UnityEngine.Rect(0, 0, 1, 1), Vector2.zero)).ToArray();
        // Three frames over 0.3 s give 0.1 s per frame.
        var anim = Make<FrameAnimation>("Anim", a => { SetField(a, "frameSprites", sprites); SetField(a, "totalTime", 0.3f); SetField(a, "loop", loop); });
        Engine.Step();
        var img = anim.GetComponent<Image>();
        Assert.Same(sprites[0], img.sprite);
        // 0.11 s and 0.22 s fall in the second and third frames; at 0.37 s a looping animation is
        // back on frame 0 and a non-looping one holds the last.
        Engine.Wait(0.11f);
        Assert.Same(sprites[1], img.sprite);
        Engine.Wait(0.11f);
        Assert.Same(sprites[2], img.sprite);
        Engine.Wait(0.15f);
        Assert.Same(sprites[lastFrame], img.sprite);
    }

    [Fact]
    public void FrameAnimationWithoutFramesTurnsItselfOff()
    {
        var anim = Make<FrameAnimation>("Anim");
        Engine.Step();
        // With no frames set, the component has disabled itself after the first step.
        Assert.False(anim.enabled);
    }

    [Fact]
    public void CustomWrapGridWrapsChildrenIntoRows()
    {
        var grid = new GameObject("Grid", typeof(RectTransform));
        ((RectTransform)grid.transform).sizeDelta = new Vector2(100, 0);
        var sizes = new[] { new Vector2(40, 30), new Vector2(40, 20), new Vector2(40, 10) };
        var children = sizes.Select(s =>
        {
            var c = (RectTransform)new GameObject("Child", typeof(RectTransform)).transform;
            c.SetParent(grid.transform, false);
            c.sizeDelta = s;
            return c;
        }).ToArray();
        grid.SetActive(false);
        // Added while inactive so spacing is set before OnEnable lays out the children; positions
        // are checked right after activation, with no frame step.
        var wrap = grid.AddComponent<CustomWrapGrid>();
        wrap.spacingX = 5;
        wrap.spacingY = 5;
        grid.SetActive(true);

        // Width 100, spacing 5: children 0 and 1 span x 0–40 and 45–85, and child 2 would end at
        // 130, so it wraps. Centred pivots give x 20 and 65 and y -15 and -10; row 2 starts at 30
        // + 5, so child 2 sits at y -40 and the height is 35 + 10 = 45.
        Assert.Equal(new Vector2(20, -15), children[0].anchoredPosition);
        Assert.Equal(new Vector2(65, -10), children[1].anchoredPosition);
        Assert.Equal(new Vector2(20, -40), children[2].anchoredPosition);
        wrap.CalculateLayoutInputVertical();
        Assert.Equal(45, wrap.preferredHeight);

        // With child 1 inactive, child 2 joins the first row at x 45 (centre 65) and the single
        // row is 30 high.
        children[1].gameObject.SetActive(false);
        wrap.CalculateLayoutInputVertical();
        Assert.Equal(new Vector2(65, -5), children[2].anchoredPosition);
        Assert.Equal(30, wrap.preferredHeight);

        ((RectTransform)grid.transform).sizeDelta = new Vector2(95, 0);
        // Padding leaves 85 of the 95 width: child 0 starts at (5, 4), centre (25, -19); child 2
        // starts at x 50 and ends exactly at 90, so it fits, centre (70, -9); height is 4 + 30 + 3
        // = 37.
        wrap.padding = new RectOffset { left = 5, right = 5, top = 4, bottom = 3 };
        wrap.CalculateLayoutInputVertical();
        Assert.Equal(new Vector2(25, -19), children[0].anchoredPosition);
        Assert.Equal(new Vector2(70, -9), children[2].anchoredPosition);
        Assert.Equal(37, wrap.preferredHeight);
    }

    [Fact]
    public void XmlToolRoundTripsAReport()
    {
        var data = new LabReprotData { realname = "张三", xuanzeti_1 = "A", biaobenzhizuo_4_daan_13 = "<ok & done>" };
        // XML special characters survive the round trip and a field never set comes back null.
        var back = XmlTool.FromXml<LabReprotData>(XmlTool.ToXml(data));
        Assert.Equal("张三", back.realname);
        Assert.Equal("A", back.xuanzeti_1);
        Assert.Equal("<ok & done>", back.biaobenzhizuo_4_daan_13);
        Assert.Null(back.xuanzeti_2);
    }

    [Fact]
    public void XmlToolRefusesADocumentTypeDeclaration()
    {
        // The inline DTD declares an entity used in realname; the document is expected to be
        // refused with an InvalidOperationException wrapping an XmlException, not read with the
        // entity expanded.
        var xml = "<?xml version=\"1.0\"?><!DOCTYPE x [<!ENTITY e \"boom\">]><LabReprotData><realname>&e;</realname></LabReprotData>";
        var e = Assert.Throws<System.InvalidOperationException>(() => XmlTool.FromXml<LabReprotData>(xml));
        Assert.IsType<System.Xml.XmlException>(e.InnerException);
    }

    [Fact]
    public void VarControllerIsClearedWhenTheModuleQuits()
    {
        VarController.Instance.Set("v", 3);
        // Setting the same name again overwrites the value; an unknown name reads as 0.
        VarController.Instance.Set("v", 4);
        Assert.Equal(4, VarController.Instance.Get("v"));
        Assert.Equal(0, VarController.Instance.Get("missing"));
        // OnModuleQuit empties the whole dictionary.
        TypeEventSystem.Global.Send<OnModuleQuit>();
        Assert.Equal(0, VarController.Instance.Get("v"));
        Assert.Empty(VarController.Instance.varDict);
    }

    [Fact]
    public void RemoveAllChildrenTakesEffectAtTheFrameEnd()
    {
        var parent = new GameObject("Parent").transform;
        for (int i = 0; i < 3; i++) new GameObject("Child").transform.SetParent(parent, true);
        // RemoveAllChildren leaves the children in place until the frame ends; the Immediate
        // variant removes them at once.
        parent.RemoveAllChildren();
        Assert.Equal(3, parent.childCount);
        Engine.Step();
        Assert.Equal(0, parent.childCount);
        new GameObject("Child").transform.SetParent(parent, true);
        parent.RemoveAllChildrenImmediate();
        Assert.Equal(0, parent.childCount);
    }
}
