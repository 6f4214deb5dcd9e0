using System.Collections;
using QFramework;
using QFramework.Example;
using UnityEngine;

/// <summary>
/// Shows its text in UIDeviceTip while the mouse is over the object (the object needs a collider).
/// </summary>
public class TipItem : MonoBehaviour
{
    public string tip;
    private bool isOver;

    public void Set(string txt)
    {
        tip = txt;
    }

    void OnMouseEnter()
    {
        isOver = true;
        StartCoroutine(ShowTip());
    }

    void OnMouseExit()
    {
        isOver = false;
        var panel = UIKit.GetPanel<UIDeviceTip>();
        if (panel != null) panel.Active(false);
    }

    private IEnumerator ShowTip()
    {
        // Opens the panel the first time and shows it again if it was hidden.
        yield return UIKit.OpenPanelAsync<UIDeviceTip>(UILevel.PopUI);
        var panel = UIKit.GetPanel<UIDeviceTip>();
        if (panel == null) yield break;
        panel.Set(tip);
        // The mouse may have left while the panel was loading.
        panel.Active(isOver);
    }
}
