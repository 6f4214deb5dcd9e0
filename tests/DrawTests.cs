/*
 * Drives the drawing overlay, the screenshot data-URL helper, the background renderer, the hint
 * icon and part dragging through the simulated engine. Each Mouse call sets the pointer and
 * left-button state and then advances one step. Viewer reaches the UIBody3D viewer through the
 * same clicks a user makes. Stroke draws one horizontal line from x 100 to 300 and releases it.
 * The long draw test walks through tools, colour, sizes, the colour picker, undo and clear, the
 * hide tween, hiding during screenshots, and closing.
 */
using System;
using QFramework;
using QFramework.Example;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using S = ScreenShotPainter.Status;

// Drawing overlay, screenshot URL, the background renderer; the hint's icon and one undo entry per drag.
public class DrawTests : EngineTest
{
    static void Viewer()
    {
        // The step after BuildScene lets the start panels appear before the TechBtn and module
        // clicks.
        Start.BuildScene();
        Engine.Step();
        Start.Command("click UIModeSelect/TechBtn");
        Start.Command("click UIModuleSelect/Content/人体结构");
    }

    static void Mouse(float x, float y, bool down)
    {
        // A press, a move and a release therefore take three frames.
        Input.SetMousePosition(new Vector3(x, y));
        Input.SetMouseButton(0, down);
        Engine.Step();
    }

    static void Stroke(float y)
    {
        // Press at (100, y), drag to (300, y) with the button held, then release there.
        Mouse(100, y, true);
        Mouse(300, y, true);
        Mouse(300, y, false);
    }

    [Fact]
    public void DrawPanelDrivesThePainterAndClosesUnlocked()
    {
        Viewer();
        // Turning the draw toggle on locks camera movement, activates the DrawController and
        // switches the painter on.
        Start.Command("set UIBody3D/LeftBg/DrawBtn true");
        var ui = UIKit.GetPanel<UIDraw>();
        var p = ScreenShotPainter.instance;
        Assert.True(Show3DCamera.instance.lockMove && DrawController.instance.gameObject.activeSelf && p.isOn);

        // Each tool toggle sets the painter status to its matching value; Pen comes last, so the
        // strokes below paint rather than erase.
        foreach (var (t, s) in new[] { (ui.Eraser, S.Eraser), (ui.Line, S.Line), (ui.Rect, S.Rect), (ui.Circle, S.Circle), (ui.Pen, S.Pen) })
        {
            Click(t);
            Assert.Equal(s, p.status);
        }
        // Slider value 50 shows as 50% and becomes 0.5 alpha, which Blue keeps, giving (0, 0, 1,
        // 0.5).
        ui.AlphaSlider.value = 50;
        Assert.Equal("50%", ui.AlphaValue.text);
        Click(ui.Blue);
        Assert.Equal(new Color(0, 0, 1, 0.5f), p.paintColor);

        ui.PenSizeSlider.value = 2;
        // Both expected sizes here and for the eraser keep the same width-to-height ratio: 290 /
        // 163.125 and 90 / 50.625 are both 1.777….
        Assert.Equal(new Vector2(290, 163.125f), p.paintingSize);
        Click(ui.Eraser);
        Assert.Equal(new Vector2(90, 50.625f), p.eraserSize);
        Click(ui.Pen);

        var tex = new Texture2D(2, 2);
        var colors = new[] { new Color(1, 0, 0), new Color(0, 1, 0), new Color(0, 0, 1), Color.white };
        // x is i % 2 and y is i / 2: red at (0,0), green at (1,0), blue at (0,1), white at (1,1).
        for (int i = 0; i < 4; i++) tex.SetPixel(i % 2, i / 2, colors[i]);
        ui.colorPicker.sprite = Sprite.Create(tex, new Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f));
        Click(ui.ColorAreaBtn);
        Engine.Step();
        var picker = ui.colorPicker.gameObject;
        var c = (Vector2)picker.transform.position;
        // Right of and below centre is pixel (1,0), because SetPixel's y of 0 is the bottom row,
        // so green is picked and the 0.5 alpha is kept.
        Pointer.Click(picker, c + new Vector2(25, -25));
        Assert.Equal(new Color(0, 1, 0, 0.5f), p.paintColor);
        // A move with the button up changes nothing; after Mouse(0, 0, true) the same move to the
        // upper-left pixel (0,1) picks blue.
        Pointer.Move(picker, c + new Vector2(-25, 25));
        Assert.Equal(new Color(0, 1, 0, 0.5f), p.paintColor);
        Mouse(0, 0, true);
        Pointer.Move(picker, c + new Vector2(-25, 25));
        Assert.Equal(new Color(0, 0, 1, 0.5f), p.paintColor);
        Mouse(0, 0, false);
        // Clicking the mask closes the colour area.
        Click(ui.mask);
        Assert.False(ui.ColorArea.gameObject.activeSelf);

        // Two blue strokes at y 100 and 300; BackBtn undoes only the later one, leaving y 100 at
        // alpha 0.5, and ClearBtn wipes the rest.
        Stroke(100);
        Stroke(300);
        var paint = (Texture2D)ui.RawImg.texture;
        Assert.Equal(new Color(0, 0, 1, 0.5f), paint.GetPixel(200, 100));
        Assert.Equal(new Color(0, 0, 1, 0.5f), paint.GetPixel(200, 300));
        Click(ui.BackBtn);
        Assert.Equal(0, paint.GetPixel(200, 300).a);
        Assert.Equal(0.5f, paint.GetPixel(200, 100).a);
        Click(ui.ClearBtn);
        Assert.Equal(0, paint.GetPixel(200, 100).a);

        var anim = ui.Content.GetComponent<DG.Tweening.DOTweenAnimation>();
        var label = ui.HideBtn.transform.Find("Label").GetComponent<TMPro.TextMeshProUGUI>();
        // HideBtn flips the content tween between forward and backwards and swaps the label text
        // with it.
        Click(ui.HideBtn);
        Assert.Equal(("forward", "显示"), (anim.state, label.text));
        Click(ui.HideBtn);
        Assert.Equal(("backwards", "隐藏"), (anim.state, label.text));

        // The panel content is inactive between BeginScreenShot and EndScreenShot.
        TypeEventSystem.Global.Send<BeginScreenShot>();
        Assert.False(ui.Content.gameObject.activeSelf);
        TypeEventSystem.Global.Send<EndScreenShot>();
        Assert.True(ui.Content.gameObject.activeSelf);

        // Closing also turns DrawBtn off and reverses what turning it on did.
        Click(ui.CloseBtn);
        Assert.False(UIKit.GetPanel<UIBody3D>().DrawBtn.isOn);
        Assert.False(ui.gameObject.activeSelf || Show3DCamera.instance.lockMove || DrawController.instance.gameObject.activeSelf);
    }

    [Fact]
    public void ShotCallsBackWithAPngDataUrlOfTheScreen()
    {
        // The screen size is set directly; the decoded image must come back at exactly 64×48.
        Screen.width = 64;
        Screen.height = 48;
        string url = null;
        new GameObject("Shot").AddComponent<ScreenShot>().Shot(u => url = u);
        Engine.Step();
        // Stripping the data-URL prefix and base64-decoding must yield image bytes that LoadImage
        // accepts.
        const string head = "data:image/png;base64,";
        Assert.StartsWith(head, url);
        var t = new Texture2D(1, 1);
        Assert.True(t.LoadImage(Convert.FromBase64String(url.Substring(head.Length))));
        Assert.Equal((64, 48), (t.width, t.height));
    }

    [Fact]
    public void BackgroundRendererFillsTheScreenFrame()
    {
        var bg = new Texture2D(1, 1);
        bg.SetPixel(0, 0, new Color(0, 1, 0));
        // After one step both an interior pixel and the far corner of Screen.frame are green, so
        // the 1×1 texture covers the whole frame.
        new GameObject("Cam").AddComponent<BackgroundRenderer>().backgroundTexture = bg;
        Engine.Step();
        Assert.Equal(new Color(0, 1, 0), Screen.frame.GetPixel(5, 5));
        Assert.Equal(new Color(0, 1, 0), Screen.frame.GetPixel(Screen.width - 1, Screen.height - 1));
    }

    [Fact]
    public void HintWithoutIconShowsNoIcon()
    {
        // With isShowIcon false the icon stays hidden right after opening and again one second
        // later.
        var hint = Open<UIHint>(new UIHintData { txt = "hi", isShowIcon = false });
        Assert.False(hint.Icon.gameObject.activeSelf);
        Engine.Wait(1);
        Assert.False(hint.Icon.gameObject.activeSelf);
    }

    [Fact]
    public void PartToggledOnOffOnPushesOneUndoEntryPerDrag()
    {
        Viewer();
        Start.Command("set UIBody3D/LeftBg/DragBtn true");
        var heart = Start.Find("Model/Body/Heart");
        var toggle = heart.GetComponent<ObjectToggle>();
        // Toggling on, off and on must not stack entries: after one 40-pixel drag over three
        // steps, moveObjs holds a single entry and the heart's x is no longer -3.
        foreach (var on in new[] { true, false, true }) toggle.OnValueChanged.Invoke(on);
        Pointer.Drag(heart, Camera.main.WorldToScreenPoint(heart.transform.position), new Vector2(40, 0), 3);
        Assert.Single(Body3DController.Instance.moveObjs);
        Assert.NotEqual(-3, heart.transform.position.x);
    }
}
