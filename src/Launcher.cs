using QFramework;
using QFramework.Example;
using UnityEngine;
using XMLTool;

/// <summary>
/// The start: loads App.xml, then shows the title and the mode select.
/// </summary>
public class Launcher : MonoBehaviour
{
    void Awake()
    {
        Global.Instance.appData = AppData.Load(Global.appXmlPath);
    }

    void Start()
    {
        UIKit.OpenPanelAsync<UIMain>().ToAction().StartGlobal();
        UIKit.OpenPanelAsync<UIModeSelect>().ToAction().StartGlobal();
    }
}
