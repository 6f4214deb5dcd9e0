using System.Collections.Generic;
using QFramework;
using QFramework.Example;
using UnityEngine;
using XMLTool;
using XMLTool.Body3D;

/// <summary>
/// Runs the parts of the open module: the viewer's modes (Active hides a selected part, Drag lets
/// selected parts move), the undo stacks of both, the selection and the info panel.
/// </summary>
public class Body3DController : MonoSingleton<Body3DController>
{
    public enum Status
    {
        Active,//选中即隐藏
        Drag//选中可拖拽
    }

    //各状态互不影响，可同时开启
    private readonly HashSet<Status> statuses = new HashSet<Status>();

    public bool allowDrag;

    //拖拽过的部位，用于撤回
    public Stack<GameObject> moveObjs = new Stack<GameObject>();
    //隐藏的部位，用于还原
    private readonly Stack<GameObject> activeObjs = new Stack<GameObject>();

    //当前模块的所有末端部位
    private readonly List<GameObject> parts = new List<GameObject>();
    private readonly List<GameObject> selectedObjs = new List<GameObject>();
    //单独显示时隐藏的其他部位
    private readonly List<GameObject> hiddenObjs = new List<GameObject>();
    //多选
    private bool isGroup;

    public override void OnSingletonInit()
    {
        base.OnSingletonInit();
        TypeEventSystem.Global.Register<OnBody3DSelected>(OnSelected).UnRegisterWhenGameObjectDestroyed(gameObject);
        TypeEventSystem.Global.Register<OnBody3DGroupTypeChanged>(e => isGroup = e.isGroup)
            .UnRegisterWhenGameObjectDestroyed(gameObject);
        TypeEventSystem.Global.Register<OnModuleQuit>(OnQuit).UnRegisterWhenGameObjectDestroyed(gameObject);
    }

    public void SetStatus(Status status, bool isOn)
    {
        if (isOn) statuses.Add(status);
        else statuses.Remove(status);
    }

    public bool CheckStatus(Status status)
    {
        return statuses.Contains(status);
    }

    public void AddMoveObj(GameObject obj)
    {
        moveObjs.Push(obj);
    }

    public GameObject PopMoveObj()
    {
        return moveObjs.Count > 0 ? moveObjs.Pop() : null;
    }

    public void AddActiveObj(GameObject obj)
    {
        activeObjs.Push(obj);
    }

    public GameObject PopActiveObj()
    {
        return activeObjs.Count > 0 ? activeObjs.Pop() : null;
    }

    /// <summary>
    /// Gives every leaf part of the module (a Body without sub-parts) a Body3DObjItem. An object
    /// set up before with the same body keeps its item, so its listeners are not added twice.
    /// </summary>
    public void InitModule(Module module)
    {
        parts.Clear();
        InitBody(module.body);
    }

    private void InitBody(Body body)
    {
        if (body == null) return;
        if (body.subBody.Count > 0)
        {
            foreach (var kv in body.subBody)
            {
                InitBody(kv.Value);
            }
            return;
        }
        GameObject obj = Utility.FindObj(body.Path);
        if (obj == null) return;
        parts.Add(obj);
        Body3DObjItem item = obj.GetOrAddComponent<Body3DObjItem>();
        if (item.body != body)
        {
            item.Init(body);
        }
    }

    /// <summary>
    /// On: the part joins the selection (in single mode the others' toggles are turned off) and
    /// its info opens. Off: it leaves, and the info hides once nothing is selected.
    /// </summary>
    private void OnSelected(OnBody3DSelected e)
    {
        if (e.isOn)
        {
            if (!selectedObjs.Contains(e.obj)) selectedObjs.Add(e.obj);
            if (!isGroup)
            {
                foreach (var obj in selectedObjs.ToArray())
                {
                    if (obj != e.obj && !TurnOff(obj)) selectedObjs.Remove(obj);
                }
            }
            Body body = e.obj.GetComponent<Body3DObjItem>().body;
            Global.Instance.cur3DPart = body;
            UIKit.OpenPanelAsync<UIBody3DInfo>(UILevel.Common, new UIBody3DInfoData() { body = body })
                .ToAction().StartGlobal();
        }
        else
        {
            selectedObjs.Remove(e.obj);
            if (selectedObjs.Count == 0)
            {
                UIKit.HidePanel<UIBody3DInfo>();
            }
        }
    }

    /// <summary>
    /// Turns the part's toggle off, which lets go of it (colour off, OnBody3DSelected off); false
    /// when it has no toggle.
    /// </summary>
    private static bool TurnOff(GameObject obj)
    {
        var item = obj.GetComponent<Body3DObjItem>();
        if (item == null || item.objToggle == null) return false;
        item.objToggle.OnValueChanged.Invoke(false);
        return true;
    }

    /// <summary>
    /// false: hides every part but the selected ones; true: shows those again.
    /// </summary>
    public void Active(bool isActive)
    {
        if (isActive)
        {
            foreach (var obj in hiddenObjs)
            {
                if (obj != null) obj.SetActive(true);
            }
            hiddenObjs.Clear();
        }
        else
        {
            foreach (var obj in parts)
            {
                if (obj != null && obj.activeSelf && !selectedObjs.Contains(obj))
                {
                    obj.SetActive(false);
                    hiddenObjs.Add(obj);
                }
            }
        }
    }

    /// <summary>
    /// other: every part but obj turns transparent (or solid); otherwise obj alone.
    /// </summary>
    public void Transparent(GameObject obj, bool isOn, bool other)
    {
        if (!other)
        {
            SetTransparent(obj, isOn);
            return;
        }
        foreach (var part in parts)
        {
            if (part != obj) SetTransparent(part, isOn);
        }
    }

    private void SetTransparent(GameObject obj, bool isOn)
    {
        var rd = obj != null ? obj.GetComponent<Renderer>() : null;
        if (rd != null) Utility.SetSurfaceType(rd.material, isOn);
    }

    /// <summary>
    /// Lets go of the selected parts through their toggles; the modes stay as the viewer's toggles
    /// hold them.
    /// </summary>
    private void OnQuit(OnModuleQuit quit)
    {
        foreach (var obj in selectedObjs.ToArray())
        {
            TurnOff(obj);
        }
        moveObjs.Clear();
        activeObjs.Clear();
        selectedObjs.Clear();
        hiddenObjs.Clear();
        parts.Clear();
    }
}
