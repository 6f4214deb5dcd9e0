/*
 * Runs the anatomy viewer end to end through a scripted engine. Each test builds the start scene,
 * steps frames, issues "click", "drag" and "set" commands by object path, then checks UIKit
 * panels, the parts under Model, and the VarController, Body3DController and AudioKit singletons.
 * Module and Select fix the order of calls: build the scene, step a frame, enter tech mode and
 * pick a module, then wait before pressing on a part. Part state is read from activeSelf,
 * ObjectToggle.isOn, material render queue and color.
 */
using System.Linq;
using QFramework;
using QFramework.Example;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The start, module select, the body viewer, its info panel, drag and hide modes, the menu tree.
public class ViewerTests : EngineTest
{
    /// <summary>
    /// Resolves a path under the Model root, so "Body/Heart" is looked up as "Model/Body/Heart".
    /// </summary>
    static GameObject Part(string name) => Start.Find("Model/" + name);

    /// <summary>
    /// Takes the first TextMeshProUGUI under each direct child, inactive ones included, in sibling
    /// order, so the expected arrays also check list order.
    /// </summary>
    static string[] Labels(Transform content) => content.Cast<Transform>().Select(t => t.GetComponentInChildren<TextMeshProUGUI>(true).text).ToArray();

    /// <summary>
    /// Steps one frame after building so the mode panel is live, enters tech mode, clicks the
    /// module row by its label and returns the viewer panel.
    /// </summary>
    static UIBody3D Module(string name)
    {
        Start.BuildScene();
        Engine.Step();
        Start.Command("click UIModeSelect/TechBtn");
        Start.Command("click UIModuleSelect/Content/" + name);
        return UIKit.GetPanel<UIBody3D>();
    }

    static void Select(string name)
    {
        // Waits 0.35 s of engine time before aiming the mouse at the part's screen point as seen
        // by the main camera.
        Engine.Wait(0.35f);
        Input.SetMousePosition(Camera.main.WorldToScreenPoint(Part(name).transform.position));
        // The press and the release fall on separate frames, and two more frames run before the
        // caller asserts.
        Input.SetMouseButton(0, true);
        Engine.Step();
        Input.SetMouseButton(0, false);
        Engine.Step(2);
    }

    /// <summary>
    /// Tests treat ObjectToggle.isOn as the part's selected flag.
    /// </summary>
    static bool On(string name) => Part(name).GetComponent<ObjectToggle>().isOn;

    /// <summary>
    /// Expected modules are a comma-separated list split into an array: tech lists two modules in
    /// order, exam only 骨骼系统.
    /// </summary>
    [Theory]
    [InlineData("TechBtn", "人体结构,骨骼系统")]
    [InlineData("ExamBtn", "骨骼系统")]
    public void StartShowsModeSelectAndEachModeListsItsModules(string mode, string modules)
    {
        Start.BuildScene();
        Engine.Step();
        Assert.True(UIKit.GetPanel<UIMain>().gameObject.activeSelf);
        Assert.True(UIKit.GetPanel<UIModeSelect>().gameObject.activeSelf);
        Start.Command("click UIModeSelect/" + mode);
        Assert.False(UIKit.GetPanel<UIModeSelect>().gameObject.activeSelf);
        Assert.Equal(modules.Split(','), Labels(UIKit.GetPanel<UIModuleSelect>().Content));
    }

    [Fact]
    public void ModuleOpensViewerAndCloseQuitsBackToModuleSelect()
    {
        var viewer = Module("人体结构");
        Assert.False(UIKit.GetPanel<UIModuleSelect>().gameObject.activeSelf);
        Assert.Equal("人体结构", viewer.TitleName.text);
        Assert.Equal(new[] { "心脏", "肺", "肝脏", "消化系统", "脊柱" }, Labels(viewer.BodyContent));
        // Builds up state before closing: a variable, drag mode, a selected heart and an open menu
        // tree. CloseBtn must then empty varDict, deselect the heart and restore its white color,
        // hide the info panel and remove the tree panel so GetPanel returns null.
        VarController.Instance.Set("score", 1);
        Start.Command("click DragBtn");
        Select("Body/Heart");
        Start.Command("click MenuBtn");
        Start.Command("click UIBody3D/CloseBtn");
        Assert.Empty(VarController.Instance.varDict);
        Assert.False(viewer.gameObject.activeSelf);
        Assert.False(UIKit.GetPanel<UIBody3DInfo>().gameObject.activeSelf);
        Assert.False(On("Body/Heart"));
        Assert.Equal(new Color(1, 1, 1), Part("Body/Heart").GetComponent<Renderer>().material.color);
        Assert.Null(UIKit.GetPanel<UIBody3DMenuTree>());
        Assert.True(UIKit.GetPanel<UIModuleSelect>().gameObject.activeSelf);
        // The same viewer instance is reused for the next module. The liver stays hidden, and drag
        // mode survives the close, both on DragBtn and in the controller.
        Start.Command("click UIModuleSelect/Content/骨骼系统");
        Assert.Equal("骨骼系统", viewer.TitleName.text);
        Assert.Equal(new[] { "颅骨", "肋骨", "骨盆" }, Labels(viewer.BodyContent));
        Assert.False(Part("Body/Liver").activeSelf);
        Assert.True(viewer.DragBtn.isOn && Body3DController.Instance.CheckStatus(Body3DController.Status.Drag));
        Start.Command("click MenuBtn");
        var tree = UIKit.GetPanel<UIBody3DMenuTree>().Content;
        Assert.Equal(new[] { "颅骨", "肋骨", "骨盆" }, tree.Cast<Transform>().Select(t => t.name));
        // Every row of the rebuilt tree starts at Full.
        Assert.All(tree.Cast<Transform>(), t => Assert.True(t.Find("Content/Toggle/ObjContent/Obj/Full").gameObject.activeSelf));
    }

    [Fact]
    public void RowTogglesShowAndHidePartsAndBodyListStepsThroughSubParts()
    {
        var rows = Module("人体结构").BodyContent;
        // Row 2, the liver, starts off with its part hidden. Row 0 toggles the heart, and row 3
        // toggles the digestive group together with both of its children.
        Assert.False(Part("Body/Liver").activeSelf);
        Assert.False(rows.GetChild(2).GetComponent<Toggle>().isOn);
        Click(rows.GetChild(0));
        Assert.False(Part("Body/Heart").activeSelf);
        Click(rows.GetChild(0));
        Assert.True(Part("Body/Heart").activeSelf);
        Click(rows.GetChild(3));
        Assert.All(new[] { "Digestive", "Digestive/Stomach", "Digestive/Intestine" }, p => Assert.False(Part("Body/" + p).activeSelf));
        Click(rows.GetChild(3));
        Assert.All(new[] { "Digestive", "Digestive/Stomach", "Digestive/Intestine" }, p => Assert.True(Part("Body/" + p).activeSelf));
        // The spine row's Btns step through its sub-parts: child 0 shows the next one, child 1
        // hides the last shown.
        var spine = new[] { "Cervical", "Thoracic", "Lumbar" }.Select(p => Part("Body/Spine/" + p)).ToArray();
        var btns = rows.GetChild(4).Find("Content/Btns");
        // Encodes cervical, thoracic and lumbar visibility as digits, e.g. "110" means the first
        // two are shown.
        string Shown() => string.Concat(spine.Select(g => g.activeSelf ? 1 : 0));
        var seen = new System.Collections.Generic.List<string> { Shown() };
        for (int i = 0; i < 4; i++) { Click(btns.GetChild(0)); seen.Add(Shown()); }
        for (int i = 0; i < 4; i++) { Click(btns.GetChild(1)); seen.Add(Shown()); }
        // Trace: from 000, four presses of child 0 give 100, 110, 111 and then 111 again because
        // the end is reached. Four presses of child 1 give 110, 100, 000 and then 000 again.
        Assert.Equal("000 100 110 111 111 110 100 000 000", string.Join(" ", seen));
    }

    [Fact]
    public void SelectedPartShowsItsInfoAndItsButtonsActOnIt()
    {
        Module("人体结构");
        Select("Body/Heart");
        var info = UIKit.GetPanel<UIBody3DInfo>();
        Assert.True(info.gameObject.activeSelf);
        Assert.Equal(("心脏", "Heart", "心脏是血液循环的动力器官，位于胸腔中部偏左。"), (info.PartName.text, info.EnglishName.text, info.Des.text));
        // The info list is a breadcrumb running from the whole body down to the selected part.
        Assert.Equal(new[] { "人体/", "心脏/" }, Labels(info.ListContent));
        // Ten FontAdd clicks reach 32. Forty FontSub clicks end at 1, so the size stops at a lower
        // bound instead of dropping further.
        for (int i = 0; i < 10; i++) Start.Command("click FontAdd");
        Assert.Equal(32, info.Des.fontSize);
        for (int i = 0; i < 40; i++) Start.Command("click FontSub");
        Assert.Equal(1, info.Des.fontSize);
        var heart = Part("Body/Heart");
        // Active hides the selected part, and a second click shows it again.
        Start.Command("click UIBody3DInfo/Content/Active");
        Assert.False(heart.activeSelf);
        Start.Command("click UIBody3DInfo/Content/Active");
        Assert.True(heart.activeSelf);
        var mat = heart.GetComponent<Renderer>().material;
        // Transparent switches the selected material between queue 3000 with alpha 0.3 and queue
        // 2000 with alpha 1.
        Start.Command("click Transparent");
        Assert.Equal((3000, 0.3f), (mat.renderQueue, mat.color.a));
        Start.Command("click Transparent");
        Assert.Equal((2000, 1f), (mat.renderQueue, mat.color.a));
        // Single hides these other visible parts while the heart stays shown, and a second click
        // brings them back. TransparentOther moves them to queue 3000 while the heart stays at
        // 2000.
        var others = new[] { "Body/Lung", "Body/Digestive/Stomach", "Body/Digestive/Intestine" }.Select(Part).ToArray();
        Start.Command("click Single");
        Assert.True(heart.activeSelf);
        Assert.All(others, o => Assert.False(o.activeSelf));
        Start.Command("click Single");
        Assert.All(others, o => Assert.True(o.activeSelf));
        Start.Command("click TransparentOther");
        Assert.Equal(2000, mat.renderQueue);
        Assert.All(others, o => Assert.Equal(3000, o.GetComponent<Renderer>().material.renderQueue));
        Start.Command("click TransparentOther");
        Assert.All(others, o => Assert.Equal(2000, o.GetComponent<Renderer>().material.renderQueue));
    }

    [Fact]
    public void SingleSelectDropsThePreviousPartMultiKeepsBoth()
    {
        Module("人体结构");
        // In the default single mode, selecting the lung deselects the heart and the info panel
        // switches to the lung.
        Select("Body/Heart");
        Select("Body/Lung");
        Assert.False(On("Body/Heart"));
        Assert.True(On("Body/Lung"));
        Assert.Equal("肺", UIKit.GetPanel<UIBody3DInfo>().PartName.text);
        // In Group mode both parts stay selected. Clicking them again closes the info panel only
        // after the lung click, not after the heart click.
        Start.Command("click Group");
        Select("Body/Heart");
        Assert.True(On("Body/Heart") && On("Body/Lung"));
        Select("Body/Heart");
        Assert.True(UIKit.GetPanel<UIBody3DInfo>().gameObject.activeSelf);
        Select("Body/Lung");
        Assert.False(UIKit.GetPanel<UIBody3DInfo>().gameObject.activeSelf);
    }

    [Fact]
    public void AudioPlaysThePartsVoiceAndTurnsOffWhenItEnds()
    {
        Module("人体结构");
        Select("Body/Heart");
        var audio = UIKit.GetPanel<UIBody3DInfo>().AudioBtn;
        // A step after the first click, the voice clip is loaded and 0.5 s long, checked to three
        // decimals. A second click stops playback and clears the clip.
        Start.Command("click AudioBtn");
        Engine.Step();
        Assert.Equal(0.5f, AudioKit.VoiceClip.length, 3);
        Start.Command("click AudioBtn");
        Assert.Null(AudioKit.VoiceClip);
        // Played through instead, the clip is still going at 0.3 s. By 0.6 s it has passed its 0.5
        // s length, and the button has switched itself off and the clip is cleared.
        Start.Command("click AudioBtn");
        Engine.Wait(0.3f);
        Assert.True(audio.isOn);
        Assert.NotNull(AudioKit.VoiceClip);
        Engine.Wait(0.3f);
        Assert.False(audio.isOn);
        Assert.Null(AudioKit.VoiceClip);
    }

    [Fact]
    public void DragModeMovesSelectedPartsBackUndoesTheLastResetReturnsAll()
    {
        Module("人体结构");
        GameObject heart = Part("Body/Heart"), lung = Part("Body/Lung");
        Vector3 h0 = heart.transform.position, l0 = lung.transform.position;
        Select("Body/Heart");
        // Outside drag mode a drag leaves the heart where it was. In drag mode, a -100 pixel
        // horizontal drag moves it more than 0.1 units left.
        Start.Command("drag Model/Body/Heart -100 0");
        Near(h0, heart.transform.position);
        Start.Command("click DragBtn");
        Assert.True(Body3DController.Instance.CheckStatus(Body3DController.Status.Drag));
        Start.Command("drag Model/Body/Heart -100 0");
        Assert.True(heart.transform.position.x < h0.x - 0.1f);
        Select("Body/Lung");
        Start.Command("drag Model/Body/Heart 0 100");
        Start.Command("drag Model/Body/Lung 0 100");
        Assert.True(lung.transform.position.y > l0.y + 0.1f);
        // After these drags moveObjs holds two entries. DragBack, given 0.2 s, returns only the
        // lung and leaves the heart displaced.
        Assert.Equal(2, Body3DController.Instance.moveObjs.Count);
        Start.Command("click DragBack");
        Engine.Wait(0.2f);
        Near(l0, lung.transform.position);
        Assert.True(heart.transform.position.x < h0.x - 0.1f);
        Start.Command("drag Model/Body/Lung 0 100");
        // DragReset returns every moved part to its start and empties moveObjs.
        Start.Command("click DragReset");
        Engine.Wait(0.2f);
        Near(h0, heart.transform.position);
        Near(l0, lung.transform.position);
        Assert.Empty(Body3DController.Instance.moveObjs);
    }

    [Fact]
    public void HideModeHidesSelectedPartsAndActiveBackShowsTheLast()
    {
        Module("人体结构");
        // In hide mode, selecting a part hides it. ActiveBack shows the lung first, and two more
        // clicks are made before the heart is visible again.
        Start.Command("click ActiveBtn");
        Select("Body/Heart");
        Select("Body/Lung");
        Assert.False(Part("Body/Heart").activeSelf || Part("Body/Lung").activeSelf);
        Start.Command("click ActiveBack");
        Assert.True(Part("Body/Lung").activeSelf);
        Assert.False(Part("Body/Heart").activeSelf);
        Start.Command("click ActiveBack");
        Start.Command("click ActiveBack");
        Assert.True(Part("Body/Heart").activeSelf);
    }

    [Fact]
    public void MenuTreeRowsSetVisibilityNoneHalfOrFullAndSearchActsOnRows()
    {
        Module("人体结构");
        Start.Command("click MenuBtn");
        var tree = UIKit.GetPanel<UIBody3DMenuTree>();
        Assert.Equal(new[] { "心脏", "肺", "肝脏", "消化系统", "脊柱" }, tree.Content.Cast<Transform>().Select(t => t.name));
        // Maps a tree path to its visibility icon, e.g. "消化系统/胃" becomes
        // "消化系统/SubContent/胃/Content/Toggle/ObjContent/Obj".
        Transform Obj(string row) => tree.Content.Find(row.Replace("/", "/SubContent/") + "/Content/Toggle/ObjContent/Obj");
        // The Full child is checked before Half, and a row showing neither counts as None.
        string State(params string[] rows) => string.Join(" ", rows.Select(r => Obj(r).Find("Full").gameObject.activeSelf ? "Full" : Obj(r).Find("Half").gameObject.activeSelf ? "Half" : "None"));
        // The liver starts at None. Sub-rows stay inactive until the group's UI button expands
        // them.
        Assert.Equal("Full None Full", State("心脏", "肝脏", "消化系统/胃"));
        var stomachRow = tree.Content.Find("消化系统/SubContent/胃").gameObject;
        Assert.False(stomachRow.activeSelf);
        Start.Command("click 消化系统/Content/UI");
        Assert.True(stomachRow.activeSelf);
        Click(Obj("心脏"));
        Assert.Equal("None", State("心脏"));
        Assert.False(Part("Body/Heart").activeSelf);
        Click(Obj("消化系统/胃"));
        // A group follows its children: one hidden child makes it Half with the group still
        // active. Hiding both makes it None and deactivates the group, and clicking the group then
        // sets it and its children Full.
        Assert.Equal("None Half", State("消化系统/胃", "消化系统"));
        Assert.False(Part("Body/Digestive/Stomach").activeSelf);
        Assert.True(Part("Body/Digestive").activeSelf);
        Click(Obj("消化系统/小肠"));
        Assert.Equal("None", State("消化系统"));
        Assert.False(Part("Body/Digestive").activeSelf);
        Click(Obj("消化系统"));
        Assert.Equal("Full Full", State("消化系统", "消化系统/小肠"));
        Assert.True(Part("Body/Digestive/Intestine").activeSelf);
        // A non-empty query hides the tree and fills SearchContent. Groups are prefixed "(组)" and
        // entries end with ">". Clicking the heart result shows the hidden heart, and typing an
        // empty string restores the tree.
        Start.Command("set Input 系统");
        Assert.False(tree.Content.gameObject.activeSelf);
        Assert.Equal(new[] { "(组)消化系统>" }, Labels(tree.SearchContent));
        Start.Command("set Input 椎");
        Assert.Equal(new[] { "颈椎>", "胸椎>", "腰椎>" }, Labels(tree.SearchContent));
        Start.Command("set Input 心");
        Click(tree.SearchContent.GetChild(0).Find("Button"));
        Assert.True(Part("Body/Heart").activeSelf);
        tree.Input.Type("");
        Assert.True(tree.Content.gameObject.activeSelf);
        // Tree changes carry over to the viewer. Hiding the lung turns its row toggle off, and
        // reopening the tree keeps the states set earlier.
        Click(Obj("肺"));
        Start.Command("click Close");
        Assert.False(tree.gameObject.activeSelf);
        Assert.False(UIKit.GetPanel<UIBody3D>().BodyContent.GetChild(1).GetComponent<Toggle>().isOn);
        Start.Command("click MenuBtn");
        Assert.Equal("Full None None Full", State("心脏", "肺", "肝脏", "消化系统"));
        Assert.True(Part("Body/Heart").activeSelf && Part("Body/Digestive/Stomach").activeSelf);
    }
}
