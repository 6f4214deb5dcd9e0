/*
 * Drives the body viewer and the free camera through scripted mouse, scroll and key input,
 * stepping the engine frame by frame and checking camera poses, panel states and device
 * highlights. Viewer builds the scene and clicks through the mode and module menus, and the tests
 * expect its camera at (0, 0, -5) looking along +z until something moves it. Mouse and Drag set
 * the input state and advance one frame per call, so each press, move and release reaches the
 * camera scripts in its own frame. Device tests skip the viewer and build a bare main camera plus
 * a DeviceItem configured from an XMLTool.Device.
 */
using DG.Tweening;
using HighlightPlus;
using QFramework;
using QFramework.Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The viewer's camera and panels, the background (UIBg), help, the free camera, devices.
public class CameraTests : EngineTest
{
    /// <summary>
    /// Top is the screen point every Drag starts from, and a spot the pointer tests treat as over
    /// no part; Back5 is the viewer camera's start and reset position, five units behind the
    /// origin.
    /// </summary>
    static readonly Vector3 Top = new Vector3(960, 1000), Back5 = new Vector3(0, 0, -5);

    static Show3DCamera Viewer()
    {
        Start.BuildScene();
        // Steps one frame so the built scene has started before the menu buttons are clicked.
        Engine.Step();
        Start.Command("click UIModeSelect/TechBtn");
        Start.Command("click UIModuleSelect/Content/人体结构");
        return Show3DCamera.instance;
    }

    /// <summary>
    /// A null down leaves the button as it is; otherwise the button is pressed or released together
    /// with the move, in the same frame.
    /// </summary>
    static void Mouse(Vector3 at, bool? down = null, int button = 0)
    {
        Input.SetMousePosition(at);
        if (down is bool d) Input.SetMouseButton(button, d);
        Engine.Step();
    }

    /// <summary>
    /// Press at Top, move by (dx, dy) with the button held, release there: three frames that the
    /// camera sees as one drag of that size.
    /// </summary>
    static void Drag(float dx, float dy, int button = 0)
    {
        var to = Top + new Vector3(dx, dy);
        Mouse(Top, true, button);
        Mouse(to, null, button);
        Mouse(to, false, button);
    }

    /// <summary>
    /// Screen position of an object's pivot through the main camera, used to aim the mouse at a
    /// model part.
    /// </summary>
    static Vector3 Px(GameObject go) => Camera.main.WorldToScreenPoint(go.transform.position);

    [Fact]
    public void ViewerCameraRotatesZoomsSwitchesModeAndResets()
    {
        var cam = Viewer().transform;
        // A 100-pixel drag to the right yaws the camera 20 degrees about world up with no roll,
        // that is 0.2 degrees per pixel.
        Drag(100, 0);
        Near(Quaternion.Euler(0, 20, 0) * Vector3.forward, cam.forward);
        Near(Vector3.up, cam.up);
        // 500 pixels down would give 100 degrees at that rate, but the pitch is expected to stop
        // at 80.
        Drag(0, -500);
        Near(Quaternion.Euler(80, 20, 0) * Vector3.forward, cam.forward);
        // The camera orbits the origin: its position stays five units back along its view
        // direction.
        Near(-cam.forward * 5, cam.position);
        // A scroll of 2 brings the orbit distance from 5 to 4.
        Input.SetScroll(2);
        Engine.Step();
        Near(-cam.forward * 4, cam.position);

        // In the other rotation mode the same drag carries the camera over the top, leaving it
        // upside down (up.y below -0.9) at the same distance; switching back turns it upright
        // again.
        Start.Command("click UIBody3D/RightBottom/RotMode");
        Drag(0, -500);
        Assert.True(cam.up.y < -0.9f);
        Near(-cam.forward * 4, cam.position);
        Start.Command("click UIBody3D/RightBottom/RotMode");
        Assert.True(cam.up.y > 0.9f);

        // Reset restores the start position and the +z view, undoing the zoom as well.
        Start.Command("click UIBody3D/LeftBg/ResetBtn");
        Near(Back5, cam.position);
        Near(Vector3.forward, cam.forward);
    }

    [Theory]
    [InlineData("Heart", 0.1f, 3f)]
    [InlineData("Digestive/Intestine", 0.1f, 1f)]
    [InlineData("Heart", 0.4f, 0f)]
    public void DoubleClickFocusesAtFocusDistance(string part, float gap, float distance)
    {
        var cam = Viewer().transform;
        var go = Start.Find("Model/Body/" + part);
        Engine.Wait(0.5f);
        // Two press-release clicks on the part, gap seconds apart; 0.1 s counts as a double click,
        // while 0.4 s is expected not to, so that row expects the camera still at Back5.
        for (int i = 0; i < 2; i++)
        {
            Mouse(Px(go), true);
            Mouse(Px(go), false);
            Engine.Wait(gap);
        }
        // After 0.6 s the focus move has finished; the camera ends distance units straight behind
        // the part along -z, 3 for the heart and 1 for the intestine.
        Engine.Wait(0.6f);
        Near(distance > 0 ? go.transform.position + Vector3.back * distance : Back5, cam.position);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void LockStopsRotationAndZoom(bool byToggle)
    {
        var cam = Viewer();
        // The LockMode button flips the lock on each click and so ignores on; the other path sets
        // lockMove directly.
        void Lock(bool on) { if (byToggle) Start.Command("click UIBody3D/RightBottom/LockMode"); else cam.lockMove = on; }
        Lock(true);
        Drag(100, 100);
        Input.SetScroll(2);
        Engine.Step();
        // Neither the drag nor the scroll moved the camera while locked.
        Near(Back5, cam.transform.position);
        Lock(false);
        Drag(100, 0);
        // Once unlocked, a 100-pixel drag yaws 20 degrees, putting the camera at x = -5 sin 20° ≈
        // -1.71.
        Assert.True(cam.transform.position.x < -1);
    }

    [Fact]
    public void LineModeSwapsEveryPartsShaderAndBack()
    {
        Viewer();
        var parts = Start.Find("Model/Body").GetComponentsInChildren<Body3DObjItem>(true);
        Assert.Equal(8, parts.Length);
        var original = parts[0].GetComponent<Renderer>().material.shader;
        // This extra part has no Renderer; both LineMode clicks must still complete with it in the
        // scene.
        new GameObject("NoRenderer").AddComponent<Body3DObjItem>();
        Start.Command("click UIBody3D/RightBottom/LineMode");
        // Every part switches to the outline shader, and the second click gives back the very same
        // shader object each part had before.
        Assert.All(parts, p => Assert.Equal("URP/WhiteOutline", p.GetComponent<Renderer>().material.shader.name));
        Start.Command("click UIBody3D/RightBottom/LineMode");
        Assert.All(parts, p => Assert.Same(original, p.GetComponent<Renderer>().material.shader));
    }

    [Fact]
    public void PointerPanelNamesHoversSelectsAndLocksCamera()
    {
        var cam = Viewer();
        Start.Command("click UIBody3D/LeftBg/MouseBtn");
        var mouse = UIKit.GetPanel<UIBody3DMouse>();
        var heart = Start.Find("Model/Body/Heart");
        // Drags the pointer panel's content in five steps so that its Point lands on the heart's
        // screen position.
        UnityEngine.EventSystems.Pointer.Drag(mouse.Content.gameObject, mouse.Point.position, Px(heart) - mouse.Point.position, 5);
        Engine.Step();
        Assert.True(mouse.BodyName.gameObject.activeSelf);
        Assert.Equal("心脏", mouse.BodyName.text);
        // Hovering alone gives the heart's material the hover colour.
        Assert.True(heart.GetComponent<ObjectColorToggle>().isHoverColor == heart.GetComponent<Renderer>().material.color);

        // SelectBtn toggles the hovered part: the first click turns its ObjectToggle on and puts
        // its name in the info panel, the second turns it off and hides that panel.
        Click(mouse.SelectBtn);
        Engine.Step();
        Assert.True(heart.GetComponent<ObjectToggle>().isOn);
        Assert.Equal("心脏", UIKit.GetPanel<UIBody3DInfo>().PartName.text);
        Click(mouse.SelectBtn);
        Engine.Step();
        Assert.False(heart.GetComponent<ObjectToggle>().isOn);
        Assert.False(UIKit.GetPanel<UIBody3DInfo>().gameObject.activeSelf);

        // Dragging the panel itself locks the viewer camera until the drag ends; null event data
        // is accepted by both calls.
        var drag = mouse.Content.GetComponent<UIDragItem>();
        drag.OnBeginDrag(null);
        Assert.True(cam.lockMove);
        drag.OnEndDrag(null);
        Assert.False(cam.lockMove);
    }

    [Fact]
    public void PointerMovingBetweenPartsExitsTheFirstAndKeepsTheOnColour()
    {
        Viewer();
        Start.Command("click UIBody3D/LeftBg/MouseBtn");
        var mouse = UIKit.GetPanel<UIBody3DMouse>();
        GameObject heart = Start.Find("Model/Body/Heart"), lung = Start.Find("Model/Body/Lung");
        Color C(GameObject go) => go.GetComponent<Renderer>().material.color;
        // Moves the panel's Point directly and runs one frame for the hover check.
        void Point(Vector3 at) { mouse.Point.position = at; Engine.Step(); }

        Point(Px(lung));
        // Leaving the lung for the heart returns the lung to white.
        Point(Px(heart));
        Assert.True(Color.white == C(lung));
        Click(mouse.SelectBtn);
        // With the heart selected, hovering the lung gives the lung the hover colour while the
        // heart keeps its on colour.
        Point(Px(lung));
        Assert.Equal("肺", mouse.BodyName.text);
        Assert.True(heart.GetComponent<ObjectColorToggle>().isOnColor == C(heart));
        Assert.True(lung.GetComponent<ObjectColorToggle>().isHoverColor == C(lung));
        // Over no part, the name label hides and the lung loses its hover colour.
        Point(Top);
        Assert.False(mouse.BodyName.gameObject.activeSelf);
        Assert.True(Color.white == C(lung));
        // Selecting with nothing under the Point changes neither part's toggle.
        Click(mouse.SelectBtn);
        Engine.Step();
        Assert.True(heart.GetComponent<ObjectToggle>().isOn);
        Assert.False(lung.GetComponent<ObjectToggle>().isOn);
    }

    [Fact]
    public void BackgroundButtonAndColourTogglesReachUIBg()
    {
        Viewer();
        var bg = UIBg.instance;
        // The BgSelect tween's state reads forward when the panel is played open and backwards
        // when played closed.
        var select = Start.Find("UIBody3D/BgSelect").GetComponent<DOTweenAnimation>();
        Start.Command("click UIBody3D/LeftBg/BgBtn");
        Assert.Equal("forward", select.state);
        Assert.True(Start.Find("UIBody3D/LeftBg/BgBtn/High").activeSelf);
        // Each tuple is the option name, the index into UIBg's sprites (-1 for no sprite) and the
        // grey level of the image's tint; Black, for example, clears the sprite and tints it (0,
        // 0, 0).
        foreach (var (name, sprite, grey) in new[] { ("Gradient", 1, 1f), ("Black", -1, 0f), ("Grey", 0, 1f), ("White", -1, 1f) })
        {
            Start.Command("click UIBody3D/BgSelect/" + name);
            Assert.Same(sprite < 0 ? null : bg.sprites[sprite], bg.bg.sprite);
            Assert.True(new Color(grey, grey, grey) == bg.bg.color);
        }
        Start.Command("click UIBody3D/LeftBg/BgBtn");
        Assert.Equal("backwards", select.state);
    }

    [Fact]
    public void HelpSlidesInAndOutAndHideAllCollapsesTheViewer()
    {
        Viewer();
        Start.Command("click UIBody3D/LeftBg/help");
        var help = UIKit.GetPanel<UIHelp>();
        // The help content starts below the screen and has slid to 0 after 0.3 s; Back slides it
        // to -1000 and hides the panel within 0.35 s.
        Assert.True(help.Content.anchoredPosition.y < -900);
        Engine.Wait(0.3f);
        Assert.Equal(0, help.Content.anchoredPosition.y);
        Click(help.Back);
        Engine.Wait(0.35f);
        Assert.Equal(-1000, help.Content.anchoredPosition.y);
        Assert.False(help.gameObject.activeSelf);

        var view = UIKit.GetPanel<UIBody3D>();
        var mask = view.LeftBg.GetComponent<Mask>();
        // HideAll enables the LeftBg mask, hides the close button and plays the right-hand tweens
        // forward; after 0.5 s the left panel is 52 high, and a second click reverses all of it,
        // back to 760 with the mask off.
        Start.Command("click UIBody3D/LeftBg/HideAll");
        Assert.True(mask.enabled);
        Assert.False(view.CloseBtn.gameObject.activeSelf);
        Assert.Equal("forward", view.RightContent.GetComponent<DOTweenAnimation>().state);
        Engine.Wait(0.5f);
        Assert.Equal(52, view.LeftBg.rectTransform.sizeDelta.y);
        Start.Command("click UIBody3D/LeftBg/HideAll");
        Assert.True(view.CloseBtn.gameObject.activeSelf);
        Assert.Equal("backwards", view.RightBottom.GetComponent<DOTweenAnimation>().state);
        Engine.Wait(0.5f);
        Assert.Equal(760, view.LeftBg.rectTransform.sizeDelta.y);
        Assert.False(mask.enabled);
    }

    [Theory]
    [InlineData(KeyCode.W, 1, 0, 0)]
    [InlineData(KeyCode.S, -1, 0, 0)]
    [InlineData(KeyCode.A, 0, 0, 1)]
    [InlineData(KeyCode.D, 0, 0, -1)]
    [InlineData(KeyCode.Q, 0, 1, 0)]
    [InlineData(KeyCode.E, 0, -1, 0)]
    public void FreeCameraKeysMoveAlongItsAxes(KeyCode key, float x, float y, float z)
    {
        Start.BuildScene();
        Engine.Step();
        var free = FreeCameraController.instance;
        // A 90-degree yaw turns forward to +x and right to -z, so W moves toward +x, A toward +z
        // and Q/E along world y.
        free.Rotate(new Vector3(0, 90, 0));
        Input.SetKey(key, true);
        // Held for one second, a key moves the camera five units from the origin.
        Engine.Wait(1);
        Near(new Vector3(x, y, z) * 5, free.transform.position, 0.01f);
    }

    [Fact]
    public void FreeCameraLooksWithRightDragAndLocks()
    {
        Start.BuildScene();
        Engine.Step();
        var free = FreeCameraController.instance;
        var t = free.transform;
        free.Rotate(new Vector3(10, 90, 30));
        // Rotate keeps pitch and yaw but drops the 30-degree roll.
        Near(new Vector3(10, 90, 0), t.eulerAngles, 0.01f);
        // A right-button drag of 200 pixels right adds 10 degrees of yaw; 2000 pixels down drive
        // the pitch to the 80-degree limit.
        Drag(200, -2000, 1);
        Near(Quaternion.Euler(80, 100, 0) * Vector3.forward, t.forward);
        var look = new Vector3(0, -1, -1);
        // The camera sits at the origin, so looking at (0, -1, -1) makes its forward that vector
        // normalized.
        free.LookAtPos(look);
        Near(look.normalized, t.forward);

        // With SetLock(false, false), neither held W nor another right drag changes position or
        // view.
        free.SetLock(false, false);
        Input.SetKey(KeyCode.W, true);
        Drag(200, 0, 1);
        Near(Vector3.zero, t.position);
        Near(look.normalized, t.forward);
    }

    static GameObject Device(XMLTool.Device d)
    {
        // A main camera ten units back, so Px has a camera to project through.
        var cam = new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
        cam.transform.position = new Vector3(0, 0, -10);
        var go = new GameObject(d.Name);
        go.AddComponent<DeviceItem>().Init(d);
        return go;
    }

    [Fact]
    public void DeviceHighlightsAndShowsItsTipWhileHovered()
    {
        // The Tip holds a backslash and an n as two characters; the label is expected to show a
        // real line break.
        var go = Device(new XMLTool.Device { Name = "Pump", HighColor = "#FF0000", BoxColliderSize = "2,1,1", BoxColliderCenter = "0,0.5,0", Tip = "a\\nb" });
        var high = go.GetComponent<HighlightEffect>();
        Assert.True(new Color(1, 0, 0) == high.outlineColor);
        var box = go.GetComponent<BoxCollider>();
        Near(new Vector3(2, 1, 1), box.size);
        Near(new Vector3(0, 0.5f, 0), box.center);

        // Two frames over the device pass before the hover is checked.
        Mouse(Px(go));
        Mouse(Px(go));
        Assert.True(high.highlighted);
        var tip = UIKit.GetPanel<UIDeviceTip>();
        Assert.True(tip.Point.gameObject.activeSelf);
        Assert.Equal("a\nb", tip.Label.text);
        Mouse(Vector3.zero);
        Assert.False(high.highlighted);
        Assert.False(tip.Point.gameObject.activeSelf);
        // A click clears the highlight even though the mouse stays on the device; leaving and
        // coming back restores it.
        Mouse(Px(go), true);
        Mouse(Px(go), false);
        Assert.False(high.highlighted);
        Mouse(Vector3.zero);
        Mouse(Px(go));
        Assert.True(high.highlighted);
        // A step status change clears the highlight while the device is still hovered.
        TypeEventSystem.Global.Send<OperationController.StepStatusOnChange>();
        Assert.False(high.highlighted);
    }

    [Theory]
    [InlineData(false, "false")]
    [InlineData(true, "false", "Pump")]
    public void HighLightTriggerEventSwitchesAllOrTheNamedDevice(bool valveOn, params string[] args)
    {
        var pump = Device(new XMLTool.Device { Name = "Pump", HighColor = "#FF0000" }).GetComponent<HighlightTrigger>();
        var valve = Device(new XMLTool.Device { Name = "Valve", HighColor = "#00FF00" }).GetComponent<HighlightTrigger>();
        // A lone "false" switches every device's trigger off; "false" with a name switches only
        // that device, leaving Valve enabled.
        StringEventSystem.Global.Send(Global.HighLightTrigger, args);
        Assert.False(pump.enabled);
        Assert.Equal(valveOn, valve.enabled);
    }

    [Fact]
    public void MeshColliderWinsOverBoxAndNoColourOrTipAddsNothing()
    {
        var go = Device(new XMLTool.Device { Name = "Pipe", MeshCollider = true, BoxColliderSize = "1,1,1" });
        Assert.NotNull(go.GetComponent<MeshCollider>());
        Assert.Null(go.GetComponent<BoxCollider>());
        Assert.Null(go.GetComponent<HighlightEffect>());
        // Without HighColor or Tip, neither HighlightEffect nor TipItem is added.
        Assert.Null(go.GetComponent<TipItem>());
    }

    [Theory]
    [InlineData(2, false, 1)]
    [InlineData(-1, false, 0)]
    [InlineData(-1, true, 0)]
    public void FlashLoopsThenSendsTheFinishedEvent(int count, bool stop, int events)
    {
        var go = new GameObject("Lamp");
        var high = go.AddComponent<HighlightEffect>();
        high.highlighted = true;
        int sent = 0;
        StringEventSystem.Global.Register("Flashed", () => sent++);
        var flash = go.AddComponent<HighLightFlashItem>();
        flash.Init(0.5f, count, "Flashed");
        // The outline starts at 0.01 and a quarter second later is expected part-way through its
        // swing.
        Assert.Equal(0.01f, high.outline);
        Engine.Wait(0.25f);
        Assert.InRange(high.outline, 0.3f, 0.7f);
        if (stop) flash.Stop();
        Engine.Wait(1);
        // A count of 2 finishes within the 1.25 s waited, sends Flashed once and clears the
        // highlight; -1 keeps flashing and highlighted with no event; Stop clears it without the
        // event.
        Assert.Equal(events, sent);
        Assert.Equal(count < 0 && !stop, high.highlighted);
    }
}
