using System;
using System.IO;
using QFramework;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from an empty world, with Application.dataPath at the repository's src/ as the
// example program sets it, and fails when a Unity message or coroutine threw on the way.
public abstract class EngineTest : IDisposable
{
    public static readonly string Root = FindRoot();

    static string FindRoot()
    {
        var dir = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(dir, "Program.sln"))) dir = Path.GetDirectoryName(dir);
        return dir;
    }

    protected EngineTest()
    {
        Application.dataPath = Path.Combine(Root, "src");
        Engine.Reset();
    }

    public virtual void Dispose() => Assert.Empty(Engine.errors);

    protected static T Open<T>(IUIData data = null, UILevel level = UILevel.Common) where T : UIPanel
    {
        UIKit.OpenPanelAsync<T>(level, data).ToAction().StartGlobal();
        Engine.Step();
        return UIKit.GetPanel<T>();
    }

    protected static void Click(Component c) => Pointer.Click(c.gameObject);

    protected static void Near(Vector3 expected, Vector3 actual, float tolerance = 1e-3f) =>
        Assert.True(Vector3.Distance(expected, actual) < tolerance, $"expected {expected}, got {actual}");
}
