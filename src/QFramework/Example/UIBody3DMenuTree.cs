/*
 * Builds a collapsible tree of rows that mirrors a Body hierarchy, and keeps each row's
 * three-state button in step with the visibility of its scene object. A click sets the row Full or
 * None and cascades that state down through its descendants, and then recomputes every ancestor
 * from its children. All rows share one dictionary keyed by Body, which lets a row reach its
 * parent's and children's rows. Typing in the search field hides the tree and lists matching rows;
 * clicking a result clicks the matching tree button. OnInit builds the tree once, and OnShow syncs
 * the top-level rows with the scene.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using XMLTool;
using XMLTool.Body3D;
using System.Collections.Generic;

namespace QFramework.Example
{
 
    /// <summary>
    /// Carries the root body; only its descendants get rows, not the root itself.
    /// </summary>
    public class UIBody3DMenuTreeData : UIPanelData
	{
        public Body body;
	}
    
	public partial class UIBody3DMenuTree : UIPanel
	{  
        /// <summary>
        /// Per-row state: the button, its body and its None, Half or Full status.
        /// </summary>
        class ObjBtnData
        {
            /// <summary>
            /// The constructor replaces this initial dictionary with the panel's shared one.
            /// </summary>
            public Dictionary<Body, ObjBtnData> objBtnDataMap = new Dictionary<Body, ObjBtnData>();
            public Button btn;
            public Body body;
            public ObjToggleStatus status;
            public ObjBtnData(Dictionary <Body, ObjBtnData> objBtnDataMap, Button btn,Body body)
            {
                this.objBtnDataMap = objBtnDataMap;
                this.btn = btn;
                this.body = body;
                // A click from None or Half goes to Full, and a click from Full goes to None;
                // after that the ancestors are recomputed.
                btn.onClick.AddListener(() =>
                {
                    switch (status)
                    {
                        case ObjToggleStatus.None:
                        case ObjToggleStatus.Half:
                            SetStatus(ObjToggleStatus.Full);
                            SetUpStatus(body, true);
                            break;
                        case ObjToggleStatus.Full:
                            SetStatus(ObjToggleStatus.None);
                            SetUpStatus(body, true);
                            break;
                    }
                });
            }
            public void SetStatus(ObjToggleStatus status)
            {
                this.status = status;
                RefreshStatus();
            }
            /// <summary>
            /// None and Full cascade to every child row through SetStatus, so the whole subtree
            /// follows. Half changes only this row, because its children hold mixed states.
            /// </summary>
            public void RefreshStatus()
            {
                switch (status)
                {
                    case ObjToggleStatus.None:
                        CheckActive();
                        foreach (var item in body.subBody)
                        {
                            if (objBtnDataMap.ContainsKey(item.Value))
                            {
                                objBtnDataMap[item.Value].SetStatus(status);
                            }
                        }
                        break;
                    case ObjToggleStatus.Half:
                        CheckActive();
                        break;
                    case ObjToggleStatus.Full:
                        CheckActive();
                        foreach (var item in body.subBody)
                        {
                            if (objBtnDataMap.ContainsKey(item.Value))
                            {
                                objBtnDataMap[item.Value].SetStatus(status);
                            }
                        }
                        break;
                }
                RefreshUI();
            }
            /// <summary>
            /// None hides the scene object; Half and Full both keep it visible.
            /// </summary>
            public void CheckActive()
            {
                switch (status)
                {
                    case ObjToggleStatus.None:
                        Utility.FindObj(body.Path).SetActive(false);
                        break;
                    case ObjToggleStatus.Half:
                    case ObjToggleStatus.Full:
                        Utility.FindObj(body.Path).SetActive(true);
                        break;
                }
            }
            /// <summary>
            /// Sets the status without cascading, so a parent's recomputed state leaves its
            /// children's states untouched.
            /// </summary>
            public void RefreshParent(ObjToggleStatus status)
            {
                this.status = status;
                CheckActive();
                RefreshUI();
            }
            /// <summary>
            /// Walks up one level at a time and stops at a body with no parent, or at a parent that
            /// has no row, such as the root body.
            /// </summary>
            public void SetUpStatus(Body body, bool needCheck)
            {
                var parent = body.parent;
                if (parent == null)
                {
                    return;
                }
                if (!objBtnDataMap.ContainsKey(parent))
                {
                    return;
                }
                // A parent becomes Full only if every child is Full and None only if every child
                // is None; anything else makes it Half. For example, children Full, None, Full
                // give Half. A child without a row forces Half and ends the scan.
                if (needCheck)
                {
                    bool isFull = true;
                    bool isNone = true;
                    foreach (var item in parent.subBody)
                    {
                        if (objBtnDataMap.ContainsKey(item.Value))
                        {
                            var s = objBtnDataMap[item.Value].status;
                            if (s != ObjToggleStatus.Full)
                            {
                                isFull = false;
                            }
                            if (s != ObjToggleStatus.None)
                            {
                                isNone = false;
                            }
                        }
                        else
                        {
                            isFull = false;
                            isNone = false;
                            break;
                        }
                    }
                    if (isFull)
                    {
                        objBtnDataMap[parent].RefreshParent(ObjToggleStatus.Full);
                    }
                    else if (isNone)
                    {
                        objBtnDataMap[parent].RefreshParent(ObjToggleStatus.None);
                    }
                    else
                    {
                        objBtnDataMap[parent].RefreshParent(ObjToggleStatus.Half);
                    }
                    // Recurses so that the grandparent is recomputed from the parent's new state.
                    SetUpStatus(parent, true);
                }
                else
                {
                    // Without the check, each ancestor is simply marked Half, which does not
                    // cascade down.
                    if (objBtnDataMap.ContainsKey(parent))
                    {
                        objBtnDataMap[parent].SetStatus(ObjToggleStatus.Half);
                        SetUpStatus(parent, false);
                    }
                }
            }
            /// <summary>
            /// The Full and Half children of the button are the visual markers; None hides both.
            /// </summary>
            public void RefreshUI()
            {
                switch (status)
                {
                    case ObjToggleStatus.None:
                        btn.transform.Find("Full").gameObject.SetActive(false);
                        btn.transform.Find("Half").gameObject.SetActive(false);
                        break;
                    case ObjToggleStatus.Half:
                        btn.transform.Find("Full").gameObject.SetActive(false);
                        btn.transform.Find("Half").gameObject.SetActive(true);
                        break;
                    case ObjToggleStatus.Full:
                        btn.transform.Find("Full").gameObject.SetActive(true);
                        btn.transform.Find("Half").gameObject.SetActive(false);
                        break;
                }
            }
        }
        private enum ObjToggleStatus
        {
            None,
            Half,
            Full,
        }
        /// <summary>
        /// Maps each search result row to the tree row it came from; rebuilt on every search.
        /// </summary>
        private Dictionary<GameObject, GameObject> searchItemMap = new Dictionary<GameObject, GameObject>();
        /// <summary>
        /// Shared with every ObjBtnData; Add throws if the same Body instance shows up twice.
        /// </summary>
        private Dictionary<Body, ObjBtnData> objBtnDataMap = new Dictionary<Body, ObjBtnData>();
        protected override void OnInit(IUIData uiData = null)
		{
            // The tree is built once here from the OnInit payload; the panel closes on module quit,
            // so the next module's open builds its own tree.
            mData = uiData as UIBody3DMenuTreeData ?? new UIBody3DMenuTreeData();
            // The registration is removed when the panel's GameObject is destroyed.
            TypeEventSystem.Global.Register<OnModuleQuit>(OnModuleQuitHandler).UnRegisterWhenGameObjectDestroyed(this);
            // Hides the panel and announces the close through the string event system.
            Close.onClick.AddListener(() =>
            {
                Hide();
                StringEventSystem.Global.Send("OnUIBody3DMenuTreeClose");
            });
            // Selecting the field switches to the results view even before anything is typed.
            Input.onSelect.AddListener((str) =>
            {
                SearchContent.gameObject.SetActive(true);
                Content.gameObject.SetActive(false);
            });
            // Cleared text returns to the tree and drops the old results; any other text rebuilds
            // the results on every change.
            Input.onValueChanged.AddListener((str) =>
            {
                if (string.IsNullOrEmpty(str))
                {
                    SearchContent.gameObject.SetActive(false);
                    Content.gameObject.SetActive(true);
                    SearchContent.RemoveAllChildren();
                    return;
                }
                SearchContent.gameObject.SetActive(true);
                Content.gameObject.SetActive(false);
                RefreshSearchContent(str);

            });
            BuildTreeUI(mData.body);
        }

        /// <summary>
        /// Closes the panel instead of hiding it, so the tree is destroyed with it.
        /// </summary>
        void OnModuleQuitHandler(OnModuleQuit quit)
        {
            CloseSelf();
        }
        /// <summary>
        /// Replaces the payload only; the rows built in OnInit are not rebuilt.
        /// </summary>
        protected override void OnOpen(IUIData uiData = null)
		{
			mData = uiData as UIBody3DMenuTreeData ?? new UIBody3DMenuTreeData();
        }
        /// <summary>
        /// Depth-first: a row's whole subtree is built before its next sibling. Top-level rows go
        /// under Content, deeper rows under the parent row's SubContent.
        /// </summary>
        private void BuildTreeUI(Body data, int depth = 0, Transform parent = null)
        {
            foreach (var item in data.subBody)
            {
                var d = item.Value;
                var p = parent != null ? parent : Content;
                var itemObj = GameObject.Instantiate(Item.gameObject, p);
                itemObj.name = d.Name;
                var uiToggle = itemObj.transform.Find("Content/UI").GetComponent<Toggle>();
                var objBtn = itemObj.transform.Find("Content/Toggle/ObjContent/Obj").GetComponent<Button>();
                itemObj.transform.Find("Content/Toggle/Content/Label").GetComponentInChildren<TextMeshProUGUI>().text = $"{d.Name}";
                var oldSize = itemObj.transform.Find("Content/Toggle").GetComponent<RectTransform>().sizeDelta;
                // Narrows the row by 15 per level: a 300-wide template at depth 2 becomes 270.
                itemObj.transform.Find("Content/Toggle").GetComponent<RectTransform>().sizeDelta = new Vector2(oldSize.x - depth * 15, oldSize.y);
                // Rows below the top level start hidden until their parent is expanded.
                if (depth != 0)
                {
                    itemObj.SetActive(false);
                }
                Transform subContent = itemObj.transform.Find("SubContent");
                // Expanding shows or hides only the direct child rows and swaps the High and
                // Normal looks.
                uiToggle.onValueChanged.AddListener((isOn) =>
                {
                    for (int i = 0; i < subContent.childCount; i++)
                    {
                        subContent.GetChild(i).gameObject.SetActive(isOn);
                    }
                    uiToggle.transform.Find("High").gameObject.SetActive(isOn);
                    uiToggle.transform.Find("Normal").gameObject.SetActive(!isOn);
                });
                objBtnDataMap.Add(d, new ObjBtnData(objBtnDataMap, objBtn, d));
                // The expand toggle appears only on rows whose body has children.
                if (d.subBody.Count > 0)
                {
                    uiToggle.gameObject.SetActive(true);
                    BuildTreeUI(d, depth + 1, subContent);
                }
                else
                {
                    uiToggle.gameObject.SetActive(false);
                }
            }
        }
        /// <summary>
        /// Walks the body and its rows in parallel, pairing the i-th child body with the i-th child
        /// row. It stops descending where there are fewer rows than bodies, and skips the scene
        /// step when no object is found.
        /// </summary>
        private void SetSubObjActive(Body body, bool isOn, Transform subContent)
            {
                var obj = Utility.FindObj(body.Path);
                if (obj != null)
                {
                    obj.SetActive(isOn);
                }
                int index = 0;
                foreach (var item in body.subBody)
                {
                    var d = item.Value;
                    if (subContent.childCount > index)
                    {
                        var childContent = subContent.GetChild(index);
                        childContent.transform.Find("Content/Toggle/ObjContent/Obj").GetComponent<Toggle>().isOn = isOn;

                        var childSubContent = childContent.transform.Find("SubContent");
                        SetSubObjActive(d, isOn, childSubContent);
                    }
                    index++;
                }
            }

        /// <summary>
        /// Rescans the whole tree from Content, collapsed rows included, because it reads label
        /// text whether or not the row is active.
        /// </summary>
        private void RefreshSearchContent(string str)
        {
            searchItemMap.Clear();
            SearchContent.RemoveAllChildren();
            CheckChildren(Content, str);
        }
        private void CheckChildren(Transform parent, string str)
        {
            for (int i = 0; i < parent.childCount; i++)
            {
                var child = parent.GetChild(i);
                var subContent = child.Find("SubContent");
                var label = child.Find("Content/Toggle/Content/Label");
                if (label != null)
                {
                    var labelContent = label.GetComponent<TextMeshProUGUI>();
                    if (labelContent != null)
                    {
                        var labelstr = labelContent.text;
                        // The match is a case-sensitive substring test. A matching parent is
                        // listed before its matching descendants, and rows that don't match are
                        // still searched into.
                        if (labelstr.Contains(str))
                        {
                            var searchItem = GameObject.Instantiate(SearchItem.gameObject, SearchContent);
                            searchItemMap.Add(searchItem, child.gameObject);
                            var searchItemBtn = searchItem.transform.Find("Button").GetComponent<Button>();
                            searchItemBtn.onClick.AddListener(() =>
                            {
                                // The result forwards to the tree button, so it behaves exactly
                                // like a click in the tree.
                                child.Find("Content/Toggle/ObjContent/Obj").GetComponent<Button>().onClick.Invoke();
                            });
                            string groupTip = string.Empty;
                            // Rows with children get a group prefix, so a match on a row named Arm
                            // with children shows its prefix, then Arm, then ">".
                            if (subContent.childCount > 0)
                            {
                                groupTip = "(组)";
                                CheckChildren(subContent, str);
                            }
                            var searchItemLabel = searchItemBtn.transform.Find("Label");
                            if (searchItemLabel != null)
                            {
                                var searchItemLabelTxt = searchItemLabel.GetComponent<TextMeshProUGUI>();
                                if (searchItemLabelTxt!=null)
                                {
                                    searchItemLabelTxt.text = $"{groupTip}{labelstr}>";
                                }
                            }
                        }
                        else
                        {
                            if (subContent.childCount > 0)
                            {
                                CheckChildren(subContent, str);
                            }
                        }
                    }
                }
            }
        }

        protected override void OnShow()
        {
            // Runs when the panel is shown, so that hidden rows are not taken for unset ones.
            // Syncs only the top-level rows with the scene: a visible part whose button has no
            // child transforms is clicked once, setting it Full. Rows are found by name, so two
            // siblings with the same Name would clash.
            foreach (var item in mData.body.subBody)//初始化界面树显示
            {
                // Bodies flagged isBodyList get no sync here.
                if (!item.Value.isBodyList)
                {
                    var obj = Utility.FindObj(item.Value.Path);
                    var btn = Content.Find(item.Value.Name).Find("Content/Toggle/ObjContent/Obj").GetComponent<Button>();
                    if (obj.activeSelf)
                    {
                        // GetComponentsInChildren skips inactive children by default, so a count
                        // of 1 means neither the Full nor the Half marker is showing. The click
                        // then sets Full and cascades, which activates every descendant's object.
                        if (btn.GetComponentsInChildren<Transform>().Length <= 1)
                        {
                            btn.onClick.Invoke();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Rows and their states are kept while hidden, so a later show resumes with them.
        /// </summary>
        protected override void OnHide()
        {
        }
        protected override void OnClose()
        {
        }
    }
}
