/*
 * Exercises the program's save and open paths against a scripted dialog answer.
 * NativeDialogs.SetAnswer sets the path the next dialog returns, and null makes it return nothing.
 * Each test then checks what was written at that path. Temp hands out unique temporary paths and
 * records each one, along with its .json sibling, so Dispose can delete them. The screenshot test
 * follows BeginScreenShot and EndScreenShot across one engine step. The writer and download tests
 * read back the resulting .docx and .json files, and the last test drives the open-file struct
 * call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using DocumentFormat.OpenXml.Packaging;
using Newtonsoft.Json;
using QFramework;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

// Screenshot to a chosen file, the report writer and download, the file dialogs.
public class DialogTests : EngineTest
{
    /// <summary>
    /// Paths handed out by Temp and deleted in Dispose; File.Delete does nothing for a path that
    /// doesn't exist, so recording siblings that never get written is harmless.
    /// </summary>
    readonly List<string> files = new List<string>();

    string Temp(string ext)
    {
        // The GUID in "N" format is 32 hex digits without dashes, so each test gets its own file
        // name in the temp directory.
        var p = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ext);
        // The .json sibling is recorded because Download writes its JSON next to the chosen file.
        files.AddRange(new[] { p, p + ".json" });
        return p;
    }

    public override void Dispose()
    {
        // Files are removed before base.Dispose, whose assertion that the engine error list is
        // empty would otherwise throw first and skip cleanup.
        files.ForEach(File.Delete);
        base.Dispose();
    }

    [Fact]
    public void ScreenshotButtonSavesThePickedFileWithThePanelHiddenOneFrame()
    {
        Start.BuildScene();
        Engine.Step();
        Start.Command("click UIModeSelect/TechBtn");
        Start.Command("click UIModuleSelect/Content/人体结构");
        var events = new List<string>();
        TypeEventSystem.Global.Register<BeginScreenShot>(_ => events.Add("begin"));
        TypeEventSystem.Global.Register<EndScreenShot>(_ => events.Add("end"));
        var panel = Start.Find("UIBody3D");
        var btn = Start.Find("UIBody3D/LeftBg/PicBtn");

        // This click comes before any dialog answer is queued: the panel stays visible and no
        // screenshot event fires.
        Start.Command("click UIBody3D/LeftBg/PicBtn");
        Assert.True(panel.activeSelf);
        Assert.Empty(events);

        var png = Temp(".png");
        // Queues the save path through the scene's command interface.
        Start.Command("dialog " + png);
        // With an answer queued, the click hides the panel and sends BeginScreenShot at once, but
        // the file is only written during the next engine step.
        Pointer.Click(btn);
        Assert.False(panel.activeSelf);
        Assert.Equal(new[] { "begin" }, events);
        Assert.False(File.Exists(png));
        Engine.Step();
        // The first four bytes are the PNG signature; after that step the panel is back and
        // EndScreenShot has followed BeginScreenShot.
        Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, File.ReadAllBytes(png)[..4]);
        Assert.True(panel.activeSelf);
        Assert.Equal(new[] { "begin", "end" }, events);
    }

    [Fact]
    public void WriterFillsTheTemplateIntoTheChosenDocxAndAlwaysCallsBack()
    {
        // NullValueHandling.Ignore leaves unset fields out of the JSON, so their placeholders
        // survive as literal text. The empty xuanzeti_2 is still written and replaces its
        // placeholder with nothing.
        var json = JsonConvert.SerializeObject(new LabReprotData { realname = "张三", xuanzeti_1 = "A", xuanzeti_2 = "" },
            new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
        var docx = Temp(".docx");
        int calls = 0;
        NativeDialogs.SetAnswer(docx);
        // The callback runs once when a file is chosen; with a null answer below, nothing is
        // written but the count still rises to 2.
        AsposeHelper.Writer(json, () => calls++);
        using (var doc = WordprocessingDocument.Open(docx, false))
        {
            var text = doc.MainDocumentPart.Document.Body.InnerText;
            Assert.Contains("姓名：张三", text);
            Assert.Contains("1. A  2.   3. {xuanzeti_3}", text);
            Assert.Contains("{biaobencaiji_1_name}", text);
        }
        Assert.Equal(1, calls);

        NativeDialogs.SetAnswer(null);
        AsposeHelper.Writer(json, () => calls++);
        Assert.Equal(2, calls);
    }

    [Fact]
    public void DownloadHandsTheTemplateBytesAndJsonOn()
    {
        var path = Temp(".docx");
        NativeDialogs.SetAnswer(path);
        // One step after Download, the template bytes are at the chosen path unchanged and the
        // JSON string sits beside it verbatim.
        WebGLDownLoadFile.Instance.Download("{\"realname\":\"张三\"}");
        Engine.Step();
        Assert.Equal(File.ReadAllBytes(Path.Combine(Root, "Data/Report/Demo.docx")), File.ReadAllBytes(path));
        Assert.Equal("{\"realname\":\"张三\"}", File.ReadAllText(path + ".json"));
    }

    [Fact]
    public void DownloadWithoutTemplateOnlyLogs()
    {
        // reportDemoPath is a shared static, saved here and restored in finally so the broken path
        // cannot leak into later tests, which run one at a time.
        var template = Global.reportDemoPath;
        var log = new StringWriter();
        var stdout = Console.Out;
        var path = Temp(".docx");
        NativeDialogs.SetAnswer(path);
        try
        {
            Global.reportDemoPath = template + ".missing";
            // Console output is redirected to capture the log and restored in finally for the same
            // reason.
            Console.SetOut(log);
            WebGLDownLoadFile.Instance.Download("{}");
            Engine.Step();
        }
        finally
        {
            Console.SetOut(stdout);
            Global.reportDemoPath = template;
        }
        // With the template missing, Download only logs and creates nothing at the chosen path.
        Assert.Contains("错误路径", log.ToString());
        Assert.False(File.Exists(path));
    }

    [Fact]
    public void GetOpenFileNameFillsTheFileFieldOrReturnsFalse()
    {
        var path = Temp(".txt");
        // The file field starts as 256 NUL characters and maxFile records that length; structSize
        // is set to the struct's marshalled size before the call.
        var dlg = new OpenFileDlg { file = new string(new char[256]) };
        dlg.structSize = Marshal.SizeOf(dlg);
        dlg.maxFile = dlg.file.Length;
        NativeDialogs.SetAnswer(path);
        Assert.True(OpenFileDialog.GetOpenFileName(dlg));
        // On success dlg.file equals the chosen path exactly; with a null answer the call returns
        // false.
        Assert.Equal(path, dlg.file);
        NativeDialogs.SetAnswer(null);
        Assert.False(OpenFileDialog.GetOpenFileName(dlg));
    }
}
