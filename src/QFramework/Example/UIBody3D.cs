/*
 * Runs a Unity UI panel for viewing a 3D body model. OnInit wires the toolbar toggles and buttons
 * to Body3DController, Show3DCamera, other UIKit panels and the global event systems. OnOpen
 * rebuilds the left list from mData.body.subBody: each ordinary sub-body gets a visibility toggle,
 * and each sub-body flagged isBodyList gets an add/sub stepper backed by a BodyListItem. OnShow
 * later re-syncs the ordinary toggles with the scene and relies on those items being the first
 * children of BodyContent, in subBody order. OnInit must run before OnOpen, because it creates the
 * ResLoader that queues icon loads and records the left panel height that the collapse tween
 * restores.
 */
using System.Collections.Generic;
using QFramework;
using DG.Tweening;
using QFramework.Example;
using UnityEngine;
using UnityEngine.UI;
using XMLTool.Body3D;
using TMPro;

namespace QFramework.Example
{
    public class UIBody3D : UIPanel {
        /// <summary>
        /// Backing store for mData, created on first read; `new` hides the base class member of the
        /// same name.
        /// </summary>
        private new UIBody3DData mPrivateData = null;

        /// <summary>
        /// UI组件
        /// </summary>
        [SerializeField] public Image LeftBg;
        [SerializeField] public Button ResetBtn;
        [SerializeField] public Toggle ActiveBtn;
        [SerializeField] public Button ActiveBack;
        [SerializeField] public Toggle DragBtn;
        [SerializeField] public Button DragReset;
        [SerializeField] public Button DragBack;
        [SerializeField] public Toggle DrawBtn;
        [SerializeField] public Toggle MouseBtn;
        [SerializeField] public Button PicBtn;
        [SerializeField] public Toggle BgBtn;
        [SerializeField] public Button LikeBtn;
        [SerializeField] public Toggle HideAll;
        [SerializeField] public Image BgSelect;
        [SerializeField] public Toggle White;
        [SerializeField] public Toggle Black;
        [SerializeField] public Toggle Grey;
        [SerializeField] public Toggle Gradient;
        [SerializeField] public RectTransform RightContent;
        [SerializeField] public RectTransform BodyList;
        [SerializeField] public RectTransform BodyContent;
        [SerializeField] public Button MenuBtn;
        [SerializeField] public Button CloseBtn;
        [SerializeField] public TextMeshProUGUI TitleName;
        [SerializeField] public Image RightBottom;
        [SerializeField] public Toggle RotMode;
        [SerializeField] public Toggle LineMode;
        [SerializeField] public Toggle LockMode;
        [SerializeField] public Button help;
        [SerializeField] public Button BodyBtn;
        [SerializeField] public Toggle BodyItem;
        
        /// <summary>
        /// 脚本产生属性
        /// </summary>
        public UIBody3DData Data => mData;
        
        /// <summary>
        /// 私有的UI数据，用于初始化
        /// </summary>
        private UIBody3DData mData
        {
            // Reads never return null: after ClearUIComponents sets this to null, the next read
            // creates an empty UIBody3DData.
            get => mPrivateData ?? (mPrivateData = new UIBody3DData());
            set
            {
                // Writes go to both the base class's mUIData and the local field, so the two stay
                // the same.
                mUIData = value;
                mPrivateData = value;
            }
        }
        
        public const string Name = "UIBody3D";


        /// <summary>
        /// Holds the sub-bodies flagged isBodyList, keyed by Name; it is cleared and refilled on
        /// each OnOpen.
        /// </summary>
        public Dictionary<string, Body> bodyList { get; set; } = new Dictionary<string, Body>();
        /// <summary>
        /// Holds the stepper state for each body-list entry, keyed by the same Name used for its
        /// Add/Sub button objects.
        /// </summary>
        private Dictionary<string,BodyListItem> bodyListIndex=new Dictionary<string, BodyListItem>();

        //处理多对象

        public class BodyListItem
        {
            /// <summary>
            /// Child names in subBody order. `index` counts how many of them, from the front, are
            /// shown. For example, with 3 children and index 0, all are hidden; two Add calls show
            /// bodys[0] and bodys[1] and leave index at 2.
            /// </summary>
            public List<string> bodys=new List<string>();
            public Body root;
            public int index;

            public string GetCurName()
            {
                // Returns null whenever index is outside 0..Count-1, including right after Add has
                // shown every child (index == Count).
                if (index>bodys.Count-1||index<0)
                {
                    return null;
                }
                return bodys[index];
            }
            public void Add()
            {
                // Does nothing once index reaches Count. Otherwise it shows the child at index and
                // then advances, so index always equals the number of children shown.
                if (index<bodys.Count)
                {
                    string temp = bodys[index];
                    // If the path resolves to no object, the null-conditional skips it, but index
                    // still advances.
                    Utility.FindObj(root.subBody[temp].Path)?.SetActive(true);
                    index++;
                }
            }
            public void Sub()
            {
                // Mirrors Add: it steps back first and then hides, so the most recently shown
                // child is hidden and index 0 is a no-op.
                if (index>0)
                {
                    index--;
                    string temp = bodys[index];
                    Utility.FindObj(root.subBody[temp].Path)?.SetActive(false);
                }
            }

        }
        
        /// <summary>
        /// 加载完成时执行
        /// </summary>
        /// <param name="uiData"></param>
        protected override void OnInit(IUIData uiData = null)
        {
            // All three registrations are dropped when this panel's GameObject is destroyed.
            TypeEventSystem.Global.Register<OnModuleQuit>(OnModuleQuitHandler).UnRegisterWhenGameObjectDestroyed(this);
            StringEventSystem.Global.Register("OnUIBody3DMenuTreeClose",OnUIBody3DMenuTreeClose).UnRegisterWhenGameObjectDestroyed(this);
            // Setting isOn fires DrawBtn's own listener when the value changes, which then hides
            // UIDraw.
            StringEventSystem.Global.Register("OnUIDrawClose",() => DrawBtn.isOn = false).UnRegisterWhenGameObjectDestroyed(this);

            loader = ResLoader.Allocate();
            // Taken before any collapse, so HideAll can tween LeftBg back to its full height.
            leftBgOriginalY = LeftBg.rectTransform.sizeDelta.y;
           
            // Turning drag mode on shows its sub-buttons, allows dragging on the controller,
            // switches its status and notifies listeners through OnBody3DDragChanged.
            DragBtn.onValueChanged.AddListener((isOn) =>
            {
                CheckHighUI(DragBtn.transform, isOn);
                DragBtn.transform.Find("SubBtns").gameObject.SetActive(isOn);
                Body3DController.Instance.allowDrag = isOn;
                
                Body3DController.Instance.SetStatus(Body3DController.Status.Drag, isOn);

                //向侧边栏发送事件
                TypeEventSystem.Global.Send<OnBody3DDragChanged>();
            });
            DragBack.onClick.AddListener(() =>
            {
                // Returns the last moved object, or null when there is none; OnDoubleClick sends
                // it back with an animation.
                var temp = Body3DController.Instance.PopMoveObj();
                if (temp!=null)
                {
                    temp.GetComponent<IObjDrag>().OnDoubleClick();//因为要显示动画
                }
            });

            ActiveBtn.onValueChanged.AddListener((isOn) =>
            {
                CheckHighUI(ActiveBtn.transform, isOn);
                ActiveBtn.transform.Find("SubBtns").gameObject.SetActive(isOn);
                Body3DController.Instance.SetStatus(Body3DController.Status.Active, isOn);
            });

            ActiveBack.onClick.AddListener(() =>
            {
                // Re-shows the object most recently hidden in active mode, if there is one.
                var temp = Body3DController.Instance.PopActiveObj();
                temp?.gameObject.SetActive(true);
            });

            ResetBtn.onClick.AddListener(() =>
            {
                ResetCamera(.5f);
            });

            MenuBtn.onClick.AddListener(() =>
            {
                // The menu tree receives the same root body this panel was opened with.
                UIKit.OpenPanelAsync<UIBody3DMenuTree>(UILevel.PopUI, new UIBody3DMenuTreeData(){body = mData.body}).
                    ToAction().StartGlobal();
                
            });

            DragReset.onClick.AddListener(() =>
            {
                // Returns every moved object, one at a time, each through OnDoubleClick so each
                // one animates back.
                while (Body3DController.Instance.moveObjs.Count>0)
                {
                    var temp=Body3DController.Instance.PopMoveObj();
                    if (temp!=null)
                    {
                        temp.GetComponent<IObjDrag>().OnDoubleClick();//因为要显示动画
                    }
                }

            });

            HideAll.onValueChanged.AddListener((isOn) =>
            {
                // Collapse: enable the mask, tween LeftBg's height to 52 over 0.5 s, then move
                // HideAll to first sibling. Expand runs in reverse order: move it to last sibling
                // first, tween back to leftBgOriginalY, and disable the mask only when the tween
                // ends. The right side panels play their tweens forward or backward to match.
                if (isOn)
                {
                    LeftBg.GetComponent<Mask>().enabled = true;
                    DOTween.To(() => LeftBg.rectTransform.sizeDelta.y, value => LeftBg.rectTransform.sizeDelta = new Vector2(LeftBg.rectTransform.sizeDelta.x, value), 52, 0.5f).OnComplete(() =>
                    {
                        HideAll.transform.SetAsFirstSibling();
                    });
                    RightContent.GetComponent<DOTweenAnimation>().DORestart();
                    RightBottom.GetComponent<DOTweenAnimation>().DORestart();
                    HideAll.transform.Find("Label").GetComponent<TextMeshProUGUI>().text="显示";
                }
                else
                {
                    HideAll.transform.SetAsLastSibling();
                    DOTween.To(() => LeftBg.rectTransform.sizeDelta.y, value => LeftBg.rectTransform.sizeDelta = new Vector2(LeftBg.rectTransform.sizeDelta.x, value), leftBgOriginalY, 0.5f).OnComplete(() =>
                    {
                        LeftBg.GetComponent<Mask>().enabled = false;
                    });
                    RightContent.GetComponent<DOTweenAnimation>().DOPlayBackwards();
                    RightBottom.GetComponent<DOTweenAnimation>().DOPlayBackwards();
                    HideAll.transform.Find("Label").GetComponent<TextMeshProUGUI>().text="隐藏";
                }
                // The close button is only available while the panel is expanded.
                CloseBtn.gameObject.SetActive(!isOn);
            });

            MouseBtn.onValueChanged.AddListener((isOn) =>
            {
                // The "High" child marks the toggle as active. The mouse panel is opened
                // asynchronously when the toggle turns on and only hidden, not closed, when it
                // turns off.
                CheckHighUI(MouseBtn.transform, isOn);
                if (isOn)
                {
                    UIKit.OpenPanelAsync<UIBody3DMouse>().ToAction().StartGlobal();
                }
                else
                {
                    UIKit.HidePanel<UIBody3DMouse>();
                }
            });
            DrawBtn.onValueChanged.AddListener((isOn) =>
            {
                CheckHighUI(DrawBtn.transform, isOn);
                if (isOn)
                {
                    UIKit.OpenPanelAsync<UIDraw>().ToAction().StartGlobal();
                }
                else
                {
                    UIKit.HidePanel<UIDraw>();
                }
            });

            RotMode.onValueChanged.AddListener((isOn) =>
            {
                // On selects spherical rotation and shows the "High" look with a white label; off
                // returns to orbit rotation with the normal look and the shared inactive label
                // color.
                if (isOn)
                {
                    RotMode.transform.Find("Normal").gameObject.SetActive(false);
                    RotMode.transform.Find("High").gameObject.SetActive(true);
                    RotMode.transform.Find("Label").GetComponent<TextMeshProUGUI>().text = "球型旋转";
                    RotMode.transform.Find("Label").GetComponent<TextMeshProUGUI>().color = Color.white;
                    Show3DCamera.instance.ChangeMode(Show3DCamera.RotationType.Spherical);
                }
                else
                {
                    RotMode.transform.Find("Normal").gameObject.SetActive(true);
                    RotMode.transform.Find("High").gameObject.SetActive(false);
                    RotMode.transform.Find("Label").GetComponent<TextMeshProUGUI>().text = "直立旋转";
                    RotMode.transform.Find("Label").GetComponent<TextMeshProUGUI>().color = new Color(74 / 255f, 91 / 255f, 116 / 255f);
                    Show3DCamera.instance.ChangeMode(Show3DCamera.RotationType.Orbit);
                }
            });

            LineMode.onValueChanged.AddListener((isOn) =>
            {
                if (isOn)
                {
                    LineMode.transform.Find("Label").GetComponent<TextMeshProUGUI>().text = "取消线框";
                    LineMode.transform.Find("Label").GetComponent<TextMeshProUGUI>().color = Color.white;
                    // The outline shader is looked up once and cached in the `shader` field for
                    // later toggles.
                    if (shader==null)
                    {
                        shader=Shader.Find("URP/WhiteOutline");
                    }
                    // Listeners receive the shader when wireframe is turned on and null when it is
                    // turned off.
                    TypeEventSystem.Global.Send(new OnChangeMat()
                    {
                        shader=shader
                    });
                }
                else
                {
                    LineMode.transform.Find("Label").GetComponent<TextMeshProUGUI>().text = "线框模式";
                    LineMode.transform.Find("Label").GetComponent<TextMeshProUGUI>().color = new Color(74 / 255f, 91 / 255f, 116 / 255f);
                    TypeEventSystem.Global.Send(new OnChangeMat()
                    {
                        shader=null
                    });
                }
            });
            LockMode.onValueChanged.AddListener((isOn) =>
            {
                // This handler only changes the toggle's look; the lock itself is left to whatever
                // handles the OnLock event.
                if (isOn)
                {
                    LockMode.transform.Find("Normal").gameObject.SetActive(false);
                    LockMode.transform.Find("High").gameObject.SetActive(true);
                    LockMode.transform.Find("Label").GetComponent<TextMeshProUGUI>().text = "解锁屏幕";
                    LockMode.transform.Find("Label").GetComponent<TextMeshProUGUI>().color = Color.white;
                }
                else
                {
                    LockMode.transform.Find("Normal").gameObject.SetActive(true);
                    LockMode.transform.Find("High").gameObject.SetActive(false);
                    LockMode.transform.Find("Label").GetComponent<TextMeshProUGUI>().text = "锁定屏幕";
                    LockMode.transform.Find("Label").GetComponent<TextMeshProUGUI>().color = new Color(74 / 255f, 91 / 255f, 116 / 255f);
                }
                TypeEventSystem.Global.Send(new OnLock
                {
                    isLock= isOn
                });
            });

            CloseBtn.onClick.AddListener(() =>
            {
                // Hides this panel, broadcasts OnModuleQuit (which this panel also handles by
                // hiding), then opens the module selection panel.
                Hide();
                TypeEventSystem.Global.Send<OnModuleQuit>();
                UIKit.OpenPanelAsync<UIModuleSelect>().ToAction().StartGlobal();
                
                
            });

            BgBtn.onValueChanged.AddListener((isOn) =>
            {
                // Plays the BgSelect tween forward to show the background choices and backward to
                // hide them.
                if (isOn)
                {
                    BgBtn.transform.Find("High").gameObject.SetActive(true);
                    BgSelect.GetComponent<DOTweenAnimation>().DOPlayForward();
                }
                else
                {
                    BgBtn.transform.Find("High").gameObject.SetActive(false);
                    BgSelect.GetComponent<DOTweenAnimation>().DOPlayBackwards();
                }
            });

            White.onValueChanged.AddListener((isOn) =>
            {
                // Only the toggle that turns on sends BgChange, and its GameObject name is the
                // value sent. Turning off only restores the label color. The same pattern repeats
                // for Black, Grey and Gradient.
                White.transform.Find("High").gameObject.SetActive(isOn);
                if (isOn)
                {
                    StringEventSystem.Global.Send("BgChange",White.name);
                    White.transform.Find("Label").GetComponent<TextMeshProUGUI>().color = Color.white;
                }
                else
                {
                    White.transform.Find("Label").GetComponent<TextMeshProUGUI>().color = new Color(74 / 255f, 91 / 255f, 116 / 255f);
                }
            });
            Black.onValueChanged.AddListener((isOn) =>
            {
                Black.transform.Find("High").gameObject.SetActive(isOn);
                if (isOn)
                {
                    StringEventSystem.Global.Send("BgChange",Black.name);
                    Black.transform.Find("Label").GetComponent<TextMeshProUGUI>().color = Color.white;
                    
                }
                else
                {
                    Black.transform.Find("Label").GetComponent<TextMeshProUGUI>().color = new Color(74 / 255f, 91 / 255f, 116 / 255f);
                }
            });


            Grey.onValueChanged.AddListener((isOn) =>
            {
                Grey.transform.Find("High").gameObject.SetActive(isOn);
                if (isOn)
                {
                    StringEventSystem.Global.Send("BgChange",Grey.name);
                    Grey.transform.Find("Label").GetComponent<TextMeshProUGUI>().color = Color.white;
                }
                else
                {
                    Grey.transform.Find("Label").GetComponent<TextMeshProUGUI>().color = new Color(74 / 255f, 91 / 255f, 116 / 255f);
                }
            });
            Gradient.onValueChanged.AddListener((isOn) =>
            {
                Gradient.transform.Find("High").gameObject.SetActive(isOn);
                if (isOn)
                {
                    StringEventSystem.Global.Send("BgChange",Gradient.name);
                    Gradient.transform.Find("Label").GetComponent<TextMeshProUGUI>().color = Color.white;
                }
                else
                {
                    Gradient.transform.Find("Label").GetComponent<TextMeshProUGUI>().color = new Color(74 / 255f, 91 / 255f, 116 / 255f);
                }
            });
            PicBtn.onClick.AddListener(() =>
            {

                // An empty or null path, for example from a cancelled save dialog, aborts before
                // anything is hidden.
                string path = GarnozoFileController.SaveProject(".png");
                if (string.IsNullOrEmpty(path))
                {
                    return;
                }
                TypeEventSystem.Global.Send<BeginScreenShot>();
                // The panel is hidden so the UI is left out of the capture.
                // ScreenCapture.CaptureScreenshot writes the file at the end of the frame, so the
                // panel is restored one frame later.
                this.gameObject.SetActive(false);
                ScreenCapture.CaptureScreenshot(path);
                ActionKit.DelayFrame(1,()=>
                {
                    this.gameObject.SetActive(true);
                    TypeEventSystem.Global.Send<EndScreenShot>();
                }).StartGlobal();
            });

            help.onClick.AddListener(() =>
            {
                // Started with this panel as its owner, unlike the other panel opens, which run
                // globally.
                UIKit.OpenPanelAsync<UIHelp>(UILevel.PopUI).ToAction().Start(this);
            });


            
            // A second OnModuleQuit handler that also hides the panel; it is removed when the
            // GameObject is destroyed.
            TypeEventSystem.Global.Register<OnModuleQuit>(arg =>
            {
                this.Hide();
            }).UnRegisterWhenGameObjectDestroyed(gameObject);
        }


        private void OnUIBody3DMenuTreeClose()
        {
            // Re-runs the toggle sync so the list matches the scene objects' current active state.
            OnShow();
        }

        public void CheckHighUI(Transform trans,bool isOn)
        {
            // Buttons or toggles without a "High" child are skipped without error.
            Transform high = trans.Find("High");
            if (high != null)
            {
                high.gameObject.SetActive(isOn);
            }
        }
        
        private void OnModuleQuitHandler(OnModuleQuit quit)
        {
            this.Hide();
        }

        


        /// <summary>
        /// Sets the collapsed state from code. Assigning HideAll.isOn also runs HideAll's listener
        /// when the value changes, so the LeftBg height tween runs as well.
        /// </summary>
        public void HideSelf(bool isTrue)
        {
            if (isTrue)
            {
                HideAll.GetComponent<DOTweenAnimation>().DORestart();
            }
            else
            {
                HideAll.GetComponent<DOTweenAnimation>().DOPlayBackwards();
            }

            HideAll.isOn = isTrue;
            CloseBtn.gameObject.SetActive(!isTrue);
        }

        /// <summary>
        /// Scene object for the current root body, set in OnOpen; ResetCamera frames it.
        /// </summary>
        private GameObject root;
        private float leftBgOriginalY;
        private ResLoader loader;
        private Shader shader;

        /// <summary>
        /// 加载时执行，一般用于初始化数据，如列表数据，背景数据
        /// </summary>
        /// <param name="uiData"></param>
        protected override void OnOpen(IUIData uiData = null)
        {
            // A null uiData keeps the previous mData; data of any other type is replaced with an
            // empty UIBody3DData.
            if (uiData != null)
            {
                mData = uiData as UIBody3DData ?? new UIBody3DData();
            }

            // Items are rebuilt on every open, so listeners from a previous open are discarded
            // with the old items, at once, so that OnShow finds only the new ones.
            BodyContent.RemoveAllChildrenImmediate();
            root = Utility.FindObj(mData.body.Path);
            // The root must be shown before its children are toggled; ResetCamera also uses it.
            root.SetActive(true);
            bodyList.Clear();
            TitleName.text = Global.Instance.curModule.ModuleName;
            // First pass: ordinary sub-bodies become visibility toggles. Body-list entries are set
            // aside for the second pass, so they end up after all toggle items in BodyContent.
            foreach (var keyValuePair in mData.body.subBody)
            {
                if (keyValuePair.Value.isBodyList)
                {
                    bodyList.Add(keyValuePair.Value.Name,keyValuePair.Value);
                    continue;
                }
                Body body = keyValuePair.Value;


                GameObject temp = Instantiate(BodyItem.gameObject, BodyContent);
                temp.transform.Find("Content/Btns").gameObject.SetActive(false);
                temp.transform.Find("Content/Label").GetComponent<TextMeshProUGUI>().text = body.Name;
                Toggle state = temp.GetComponent<Toggle>();

                GameObject obj = body.Path.FindObj();
                // The object's starting visibility comes from the data's isShow.
                obj.SetActive(body.isShow);
                state.onValueChanged.AddListener((isOn) =>
                {
                    // With T = Transform every descendant matches, so every child and grandchild
                    // is switched along with the object itself.
                    SetAllChildren<Transform>(obj.transform, isOn);
                    obj.SetActive(isOn);
                });
                // Assigned after AddListener, so if the prefab's default differs from isShow, the
                // listener runs and applies the state to all descendants.
                state.isOn = body.isShow;
                Image icon = temp.transform.Find("Icon").GetComponent<Image>();

                LoadIcon(body.Icon, body, icon);
            }

            BodyList.RemoveAllChildren();
            bodyListIndex.Clear();
            foreach (var bodyKv in bodyList)
            {
                Body body = bodyKv.Value;
                // The parent is shown and every child hidden, which matches the new BodyListItem's
                // index of 0.
                body.Path.FindObj()?.SetActive(true);
                bodyListIndex.Add(body.Name,new BodyListItem(){root = body});
                bodyListIndex[body.Name].bodys.Clear();
                foreach (var subKv in body.subBody)
                {
                    bodyListIndex[body.Name].bodys.Add(subKv.Value.Name);
                    subKv.Value.Path.FindObj()?.SetActive(false);
                }
                GameObject temp = Instantiate(BodyItem.gameObject, BodyContent);
                temp.transform.Find("Content/Label").GetComponent<TextMeshProUGUI>().text = body.Name;
                // The row toggle cannot be clicked; visibility for these entries changes only
                // through the Add/Sub buttons.
                temp.GetComponent<Toggle>().interactable = false;
                GameObject btnAddObj=temp.transform.Find("Content/Btns/Add").gameObject;
                GameObject btnSubObj=temp.transform.Find("Content/Btns/Sub").gameObject;
                // Both buttons are renamed to the body's name, and both closures read
                // btnAddObj.name to find their BodyListItem.
                btnAddObj.name = btnSubObj.name = body.Name;
                btnAddObj.GetComponent<Button>().onClick.AddListener(() =>
                {
                    bodyListIndex[btnAddObj.name]?.Add();
                });
                btnSubObj.GetComponent<Button>().onClick.AddListener(() =>
                {
                    bodyListIndex[btnAddObj.name]?.Sub();
                });
                Image icon = temp.transform.Find("Icon").GetComponent<Image>();
                LoadIcon(body.Icon, body, icon);
            }

            // Switches from the free camera to the orbit-style Show3DCamera and frames the root at
            // once.
            FreeCameraController.instance.gameObject.SetActive(false);
            Show3DCamera.instance.gameObject.SetActive(true);
            ResetCamera(-1);

            // Starts loading every icon queued by LoadIcon during this OnOpen.
            loader.LoadAsync(null);
        }

        /// <summary>
        /// Walks depth-first through every descendant of parent, not only direct children, and sets
        /// each one that has a T component; recursion goes on into children either way.
        /// </summary>
        public void SetAllChildren<T>(Transform parent,bool isOn)
        {
            for (int i = 0; i < parent.childCount; i++)
            {
                var temp = parent.GetChild(i);
                if (temp.GetComponent<T>() != null)
                {
                    temp.gameObject.SetActive(isOn);
                }
                SetAllChildren<T>(temp,isOn);
            }
        }
        public void LoadIcon(string path,Body body,Image iconImg)
        {
            
            // Nothing is loaded when body.Icon is empty, so the icon keeps the prefab's sprite.
            if (!string.IsNullOrEmpty(body.Icon))
            {
                // The icon object is renamed to the icon file, and the load key is
                // Global.imagePath joined with that name.
                iconImg.gameObject.name = body.Icon;
                string tempIcon = Global.imagePath + body.Icon;
                loader.Add2Load(tempIcon.ToNetImageResName(), (success, res) =>
                {
                    if (success)
                    {
                        // The loaded texture becomes a sprite, and the Image is resized to the
                        // sprite's pixel size. Failed loads are ignored.
                        iconImg.sprite = (res.Asset as Texture2D).GetSprite();
                        iconImg.SetNativeSize();
                    }
                });
            }
        }

        public void ResetCamera(float moveTime)
        {
            // Reframes the camera on the root object set in OnOpen, so this needs OnOpen to have
            // run first.
            Show3DCamera.instance.ResetCamera(root.transform);
        }
        /// <summary>
        /// 打开后执行一些初始化
        /// </summary>
        protected override void OnShow()
        {
            if (mData!=null&&mData.body!=null&&mData.body.subBody != null)
            {
                // index counts only non-list sub-bodies, in the same order OnOpen created their
                // items, so GetChild(index) is the matching toggle. Example: with subBody A, L
                // (body list), B, the items are A=0, B=1 and L's stepper=2.
                int index = 0;
                foreach (var body in mData.body.subBody)
                {
                    if (!body.Value.isBodyList)
                    {
                        var temp=BodyContent.GetChild(index);
                        index++;
                        // Setting isOn runs the item's listener when the value changes, which also
                        // re-applies the state to the object's descendants.
                        temp.GetComponent<Toggle>().isOn = body.Value.Path.FindObj().activeSelf;
                    }
                }
            }
        }

        protected override void OnHide()
        {
        }

        protected override void OnClose()
        {
            // Returns the loader and its loaded icons to the cache when the panel closes.
            loader.Recycle2Cache();
        }

        /// <summary>
        /// 注意：ClearUIComponents为自动生成函数，主要功能为在关闭/销毁界面时销毁UI引用，在打开界面的时候再进行赋值获取。
        /// 每次对GameObject赋值时，都务必进行该操作。否则该引用将有可能与预制体失去联系。
        /// 如若不这么做，有可能会造成切换场景后报：The object of type 'GameObject' has been destroyed but you are still tring to access it的bug。
        /// </summary>
        protected override void ClearUIComponents()
        {
            LeftBg = null;
            ResetBtn = null;
            ActiveBtn = null;
            ActiveBack = null;
            DragBtn = null;
            DragReset = null;
            DragBack = null;
            DrawBtn = null;
            MouseBtn = null;
            PicBtn = null;
            BgBtn = null;
            LikeBtn = null;
            HideAll = null;
            BgSelect = null;
            White = null;
            Black = null;
            Grey = null;
            Gradient = null;
            RightContent = null;
            BodyList = null;
            BodyContent = null;
            MenuBtn = null;
            CloseBtn = null;
            TitleName = null;
            RightBottom = null;
            RotMode = null;
            LineMode = null;
            LockMode = null;
            help = null;
            BodyBtn = null;
            BodyItem = null;
            // Goes through the mData setter, clearing both the base mUIData and mPrivateData.
            mData = null;
        }
    }
}
