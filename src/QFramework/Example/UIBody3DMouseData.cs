/*
 * Empty payload type that adds nothing to UIPanelData.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;
using XMLTool.Body3D;

namespace QFramework.Example
{
    public class UIBody3DMouseData : UIPanelData
    {
    }


}
