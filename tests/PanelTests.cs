/*
 * Opens each small panel through UIKit with hand-built data and drives it with simulated clicks,
 * keys, waits and drags. The tests check visible state, camera pose, variables, scores and raised
 * events. Listen clears the shared sent list and registers string-event handlers, so tests can
 * assert the exact order of events a panel raised. Key holds a key down for one step, and Shown
 * treats a panel that was never created as hidden. Several tests reopen a panel with new data and
 * keep asserting on the earlier reference, which shows that the reopened panel is the same
 * instance.
 */
using System.Collections.Generic;
using System.Linq;
using QFramework;
using QFramework.Example;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using In = QFramework.Example.UIInputData;

// Camera presets, hint, image tip, input form, instructions, little tip, loading, buttons and the
// tip/result windows: the small panels opened through UIKit and used by hand.
public class PanelTests : EngineTest
{
    /// <summary>
    /// Static so the registered lambdas can append to it; Listen empties it at the start of the
    /// tests that use it.
    /// </summary>
    static readonly List<string> sent = new List<string>();

    static void Listen(params string[] keys)
    {
        sent.Clear();
        // Each handler captures its own key, so the list records which event fired and in what
        // order.
        foreach (var k in keys) StringEventSystem.Global.Register(k, () => sent.Add(k));
    }

    static void Key(KeyCode k)
    {
        // Press and release each get their own step, so the key reads as down for exactly one
        // step.
        Input.SetKey(k, true);
        Engine.Step();
        Input.SetKey(k, false);
        Engine.Step();
    }

    /// <summary>
    /// The null-conditional with == true yields false for a panel that was never opened instead of
    /// throwing.
    /// </summary>
    static bool Shown<T>() where T : UIPanel => UIKit.GetPanel<T>()?.gameObject.activeSelf == true;

    [Fact]
    public void CameraPresetsTweenAndWasdLeavesThemWithOneTip()
    {
        // The camera starts at the origin; the tween results are read from this transform.
        var cam = new GameObject("Cam") { tag = "MainCamera" }.AddComponent<Camera>().transform;
        var p = Open<UICameraSwitch>(new UICameraSwitchData
        {
            nearPos = new Vector3(0, 1, -2), nearRot = new Vector3(10, 20, 0), nearTime = 1,
            normalPos = new Vector3(0, 3, -6), normalRot = new Vector3(30, 0, 0), normalTime = 0.5f
        });
        GameObject Line(Component t) => t.transform.Find("Bg/Line").gameObject;
        // Near tweens over 1 s to (0, 1, -2), so after 0.5 s the camera should be near the
        // midpoint (0, 0.5, -1), within a looser 0.05 tolerance.
        Click(p.Near);
        Engine.Wait(0.5f);
        Near(new Vector3(0, 0.5f, -1), cam.position, 0.05f);
        Engine.Wait(0.6f);
        Near(new Vector3(0, 1, -2), cam.position);
        Near(new Vector3(10, 20, 0), cam.eulerAngles);
        // The active preset shows its Bg/Line marker; choosing Far moves the marker over to Far.
        Assert.True(Line(p.Near).activeSelf);
        Click(p.Far);
        Engine.Wait(0.6f);
        Near(new Vector3(0, 3, -6), cam.position);
        Near(new Vector3(30, 0, 0), cam.eulerAngles);
        Assert.False(Line(p.Near).activeSelf);
        Assert.True(Line(p.Far).activeSelf);

        // Pressing W while a preset is on clears both toggles and markers and opens a tip window,
        // which its first button closes.
        Key(KeyCode.W);
        Assert.False(p.Near.isOn || p.Far.isOn || Line(p.Far).activeSelf);
        var tip = UIKit.GetPanel<UITipWindow>();
        Assert.True(tip.gameObject.activeSelf);
        Click(tip.BtnContent.GetChild(0));
        Assert.False(tip.gameObject.activeSelf);
        Click(p.Near);
        // Leaving Near again with D clears the toggle but shows no tip this time, so the tip
        // appears only once.
        Key(KeyCode.D);
        Assert.False(p.Near.isOn || tip.gameObject.activeSelf);
        Engine.Wait(1);

        // Reopening with isOn set to near hides Far and tweens to the near preset within 0.2 s.
        Open<UICameraSwitch>(new UICameraSwitchData { nearPos = Vector3.one, nearTime = 0.2f, isOn = "near" });
        Engine.Wait(0.3f);
        Assert.False(p.Far.gameObject.activeSelf);
        Assert.True(p.Near.isOn);
        Near(Vector3.one, cam.position);
    }

    [Fact]
    public void HintShowsFadesPlaysVoiceAndHides()
    {
        // The voice clip is named after the audio file without its extension.
        var p = Open<UIHint>(new UIHintData { txt = "hi", audio = "Hint.wav" });
        Assert.Equal("hi", p.Label.text);
        Assert.True(p.Icon.gameObject.activeSelf);
        Assert.Equal("Hint", AudioKit.VoiceClip?.name);
        // A step status change hides the hint and clears the voice clip.
        TypeEventSystem.Global.Send<OperationController.StepStatusOnChange>();
        Assert.False(p.gameObject.activeSelf);
        Assert.Null(AudioKit.VoiceClip);

        // Without a time, the hint stays fully opaque with its icon after 2 s, until OnModuleQuit
        // hides it.
        Open<UIHint>(new UIHintData { txt = "stay" });
        Engine.Wait(2);
        Assert.Equal(1, p.Label.color.a);
        Assert.True(p.Icon.gameObject.activeSelf);
        TypeEventSystem.Global.Send<OnModuleQuit>();
        Assert.False(p.gameObject.activeSelf);

        // With time = 1 the text is still opaque at 0.9 s and fully transparent by 1.6 s; label
        // and item fade, the icon hides, but the panel stays active.
        Open<UIHint>(new UIHintData { txt = "fade", time = 1 });
        Engine.Wait(0.9f);
        Assert.Equal(1, p.Label.color.a);
        Engine.Wait(0.7f);
        Assert.Equal(0, p.Label.color.a);
        Assert.Equal(0, p.ItemPrefab.color.a);
        Assert.False(p.Icon.gameObject.activeSelf);
        Assert.True(p.gameObject.activeSelf);
    }

    [Fact]
    public void ImageTipLoadsSizesPlacesDragsAndCloses()
    {
        // With no size, the image takes the loaded 64×48 size; with isDrag false, a drag leaves it
        // at (10, 20).
        var p = Open<UIImageTip>(new UIImageTipData { imgPath = "Tip.png", position = new Vector2(10, 20), isDrag = false });
        var rt = (RectTransform)p.Img.transform;
        Assert.False(p.Loading.gameObject.activeSelf);
        Assert.True(p.Img.gameObject.activeSelf);
        Assert.Equal(new Vector2(64, 48), rt.sizeDelta);
        Assert.Equal(new Vector2(10, 20), rt.anchoredPosition);
        Pointer.Drag(p.Img.gameObject, rt.position, new Vector2(5, 5));
        Assert.Equal(new Vector2(10, 20), rt.anchoredPosition);

        // An explicit size overrides the loaded one; reopened without a position, a 5,5 drag
        // leaves anchoredPosition at (5, 5), so dragging is on by default and the position starts
        // at zero.
        Open<UIImageTip>(new UIImageTipData { imgPath = "Tip.png", size = new Vector2(100, 50) });
        Engine.Step();
        Assert.Equal(new Vector2(100, 50), rt.sizeDelta);
        Pointer.Drag(p.Img.gameObject, rt.position, new Vector2(5, 5));
        Assert.Equal(new Vector2(5, 5), rt.anchoredPosition);
        Click(p.CloseBtn);
        Assert.False(p.gameObject.activeSelf);

        // For an image that doesn't exist, the loading indicator is still up and the image hidden
        // after two steps.
        Open<UIImageTip>(new UIImageTipData { imgPath = "None.png" });
        Engine.Step(2);
        Assert.True(p.Loading.gameObject.activeSelf);
        Assert.False(p.Img.gameObject.activeSelf);
    }

    [Fact]
    public void InputFormStoresValuesChecksAnswersAndScores()
    {
        Listen("Fin", "WrongEv", "Click");
        // One input bound to variable a with answer 5, a Check button that scores and allows one
        // wrong attempt, and a Next button that raises Click.
        var data = new In
        {
            finishedEvent = "Fin",
            inputs = { new In.InputData { name = "A", var = "a", answer = "5" } },
            btns =
            {
                new In.BtnData { name = "Check", checkAnswer = true, wrongLabel = "错了", wrongEvent = "WrongEv", wrongCount = 1, scoreStepName = "S", rightScore = 10, wrongScore = -2, autoHide = 1 },
                new In.BtnData { name = "Next", clickEvent = "Click" }
            }
        };
        var p = Open<UIInput>(data);
        void Type(string s) => p.InputContent.GetChild(0).Find("Input").GetComponent<TMPro.TMP_InputField>().Type(s);
        void Press(string b) => Click(p.BtnContent.Find(b));
        // Typing 3 stores the number 3 in variable a.
        Type("3");
        Assert.Equal(3, VarController.Instance.Get("a"));
        // A wrong answer gives S its wrongScore of -2 and shows the wrong label; WrongEv is only
        // sent once the tip is closed.
        Press("Check");
        Assert.Equal(-2, ScoreController.Instance.Get("S"));
        var tip = UIKit.GetPanel<UIResultTip>();
        Assert.True(tip.gameObject.activeSelf && tip.Wrong.gameObject.activeSelf);
        Assert.Equal("错了", tip.Label.text);
        Assert.Empty(sent);
        Click(tip.CloseBtn);
        Assert.Equal(new[] { "WrongEv" }, sent);
        // With the one wrong attempt used, a second wrong Check closes the form and tip and sends
        // Fin, and the score stays -2.
        Press("Check");
        Assert.False(p.gameObject.activeSelf || tip.gameObject.activeSelf);
        Assert.Equal(new[] { "WrongEv", "Fin" }, sent);
        Assert.Equal(-2, ScoreController.Instance.Get("S"));

        // The reopened form starts fresh: a wrong Check scores -2 again (total -4) and shows a tip
        // that autoHide = 1 hides between 0.8 s and 1.2 s.
        Open<UIInput>(data);
        Press("Check");
        Engine.Wait(0.8f);
        Assert.True(tip.gameObject.activeSelf);
        Engine.Wait(0.4f);
        Assert.False(tip.gameObject.activeSelf);
        tip.Hide();
        Assert.Equal(new[] { "WrongEv", "Fin", "WrongEv" }, sent);
        Type("5");
        // The right answer adds rightScore 10: -4 + 10 = 6, and the form closes.
        Press("Check");
        Assert.Equal(6, ScoreController.Instance.Get("S"));
        Assert.False(p.gameObject.activeSelf);
        Open<UIInput>(data);
        sent.Clear();
        // Next closes the form and sends Fin before its own Click event.
        Press("Next");
        Assert.False(p.gameObject.activeSelf);
        Assert.Equal(new[] { "Fin", "Click" }, sent);
    }

    [Fact]
    public void InstructionTabsConfirmTwiceAndDontShowAgain()
    {
        Listen("UIInstructionHide");
        // An empty module has no description, so the panel shows its fallback text.
        Global.Instance.curModule = new XMLTool.Module();
        var p = Open<UIInstruction>();
        Assert.Equal("没有Descript相关配置", p.ContentText.text);
        // Reads a tab label's alpha: 1 for the selected tab, 0.5 for the other.
        float Alpha(Component t) => t.transform.Find("Label").GetComponent<TMPro.TextMeshProUGUI>().color.a;
        Click(p.Operation);
        Assert.True(p.OperationContent.gameObject.activeSelf && !p.TrainContent.gameObject.activeSelf);
        Assert.Equal((1f, 0.5f), (Alpha(p.Operation), Alpha(p.Training)));
        Click(p.Training);
        Assert.True(!p.OperationContent.gameObject.activeSelf && p.TrainContent.gameObject.activeSelf);
        Assert.Equal((0.5f, 1f), (Alpha(p.Operation), Alpha(p.Training)));

        // From the Training tab, the first Confirm only returns to Operation; after NoToggle is
        // checked, the second Confirm closes the panel and sends UIInstructionHide once.
        Click(p.ConfirmBtn);
        Assert.True(p.Operation.isOn && p.gameObject.activeSelf);
        Click(p.NoToggle);
        Click(p.ConfirmBtn);
        Assert.False(p.gameObject.activeSelf);
        Assert.Single(sent);

        Global.Instance.curModule.Descript = "说明";
        // After don't-show-again, reopening closes at once and still sends the hide event;
        // isRightTop opens it anyway, without NoToggle, showing the description.
        Open<UIInstruction>();
        Assert.False(p.gameObject.activeSelf);
        Assert.Equal(2, sent.Count);
        Open<UIInstruction>(new UIInstructionData { isRightTop = true });
        Assert.True(p.gameObject.activeSelf);
        Assert.False(p.NoToggle.gameObject.activeSelf);
        Assert.Equal("说明", p.ContentText.text);
    }

    [Fact]
    public void TitleLittleTipAndLoadingOverlay()
    {
        Start.BuildScene();
        Engine.Step();
        Assert.True(Shown<UIMain>() && Shown<UIModeSelect>());

        // The close button hides the little tip.
        var tip = Open<UILittleTip>();
        Click(tip.CloseBtn);
        Assert.False(Shown<UILittleTip>());

        var p = Open<UILoading>();
        // The progress text is empty until an operation is attached.
        Assert.Equal("", p.Progress.text);
        var ao = new AsyncOperation();
        p.SetAsyncOperation(ao);
        ao.SetProgress(0.456f);
        // Hide and show are driven by events; the text refreshes during the step after
        // OnLoadingShow.
        TypeEventSystem.Global.Send<OnLoadingHide>();
        Assert.False(Shown<UILoading>());
        TypeEventSystem.Global.Send<OnLoadingShow>();
        Engine.Step();
        Assert.True(Shown<UILoading>());
        // 0.456 × 100 = 45.6 rounds to 46; the pattern allows an optional space before %.
        Assert.Matches("^46 ?%$", p.Progress.text);
    }

    [Fact]
    public void ButtonListBuildsButtonsThatHideAndReplacesThemOnReopen()
    {
        // Each name in btns becomes a child of BtnContent carrying that name and label text.
        var p = Open<UIBtns>(new UIBtnsData { btns = { "A", "B" } });
        string Names() => string.Join(",", p.BtnContent.Cast<Transform>().Select(t => t.name + "=" + t.Find("Label").GetComponent<TMPro.TextMeshProUGUI>().text));
        Assert.Equal("A=A,B=B", Names());
        // Clicking any button hides the panel.
        Click(p.BtnContent.Find("B"));
        Assert.False(p.gameObject.activeSelf);
        Open<UIBtns>(new UIBtnsData { btns = { "C" } });
        // Reopening replaces the old buttons instead of appending; the extra step lets the removed
        // ones disappear before the names are read.
        Engine.Step();
        Assert.Equal("C=C", Names());
        // The button list also hides on a step status change.
        TypeEventSystem.Global.Send<OperationController.StepStatusOnChange>();
        Assert.False(p.gameObject.activeSelf);
    }
}
