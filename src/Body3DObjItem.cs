/*
 * Makes a configured 3D body part selectable, recolorable and draggable. Awake remembers the
 * renderer's starting shader and listens for global OnChangeMat events that swap the shader or put
 * it back. Init reads the body configuration and, for a leaf body with a toggle section, wires an
 * ObjectToggle whose changes branch on Body3DController's status: in Active status turning on
 * hides the object and queues it for restoring; otherwise it recolors, sets up dragging and tracks
 * drag-mode changes. Mouse presses are timed here to detect double clicks, which go either to the
 * drag component or to the camera.
 */
using UnityEngine;
using UnityEngine.Events;
using QFramework;

public class Body3DObjItem:MonoBehaviour
{
    //配置属性
    public XMLTool.Body3D.Body body;
    
    //开关事件
    public ObjectToggle objToggle;
    
    /// <summary>
    /// 营造拖拽功能
    /// </summary>
    private IObjDrag objDrag;
    /// <summary>
    /// Set on the first toggle change handled outside Active status, so the drag-end listener is
    /// attached only once.
    /// </summary>
    private bool dragEndListened;

    /// <summary>
    /// Time.time of the previous mouse press, compared against the threshold in OnMouseDown.
    /// </summary>
    private float lastClickTime;
    //双击阈值
    private const float doubleClickTimeThreshold = 0.3f;

    /// <summary>
    /// Shader the material had in Awake; an OnChangeMat event with a null shader restores it.
    /// </summary>
    private Shader shader;
    
    void Awake()
    {
        var mat = GetComponent<Renderer>();
        if (mat != null)
        {
            // Renderer.material gives this object its own material instance, so the later shader
            // swaps do not reach other objects sharing the asset.
            shader = mat.material.shader;
        }
        TypeEventSystem.Global.Register<OnChangeMat>(OnChangeMatEvent)
            .UnRegisterWhenGameObjectDestroyed(this);
        // The TuringDraggableEx added here is the component Init later fetches as its IObjDrag.
        gameObject.GetOrAddComponent<TuringDraggableEx>();
    }
    private void OnChangeMatEvent(OnChangeMat t)
    {
        // A body without a Renderer has no shader to change; Awake allows for one.
        if (GetComponent<Renderer>() == null) return;
        if (t.shader != null)
        {
            GetComponent<Renderer>().material.shader =t.shader ;
        }
        else
        {
            GetComponent<Renderer>().material.shader = shader;
        }
    }
    public void Init(XMLTool.Body3D.Body body)
    {
        this.body = body;
        // Only bodies without sub-bodies get toggle behaviour; a parent body is left unwired.
        if (body.subBody == null || body.subBody.Count == 0)
        {
            if (body.toggle != null)
            {
                objToggle = gameObject.GetOrAddComponent<ObjectToggle>();
                // Stays null when the config has no color section, and the toggle then skips
                // recoloring.
                ObjectColorToggle colorToggle=null;
                if (body.toggle.color != null)
                {
                    colorToggle = gameObject.GetOrAddComponent<ObjectColorToggle>();
                    // A missing or empty entry leaves the color the component already has.
                    if (!string.IsNullOrEmpty(body.toggle.color.isOn))
                        colorToggle.isOnColor = body.toggle.color.isOn.ToColor();
        
                    if (!string.IsNullOrEmpty(body.toggle.color.isOff))
                        colorToggle.isOffColor = body.toggle.color.isOff.ToColor();
                }

             
                objToggle.OnValueChanged.AddListener((isOn) =>
                {
                    // In Active status only an on-toggle acts locally, hiding and queueing the
                    // object; an off-toggle only sends the selection event below.
                    if (Body3DController.Instance.CheckStatus(Body3DController.Status.Active))//激活状态下实现临时销毁
                    {
                        if (isOn)
                        {
                            gameObject.SetActive(false);
                            //添加到还原对象队列
                            Body3DController.Instance.AddActiveObj(gameObject);
                        }
                    }
                    else
                    {
                        //颜色切换
                        if (colorToggle != null)
                        {
                            if (isOn) colorToggle.SetColor(ObjectColorToggle.State.On);
                            else colorToggle.SetColor(ObjectColorToggle.State.Off);
                        }
               
                        //创建拖拽组件
                        objDrag = gameObject.GetOrAddComponent<TuringDraggableEx>();
                        if (!dragEndListened)
                        {
                            // Added once per object, so one drag end pushes one undo entry.
                            dragEndListened = true;
                            objDrag.OnDragEnd.AddListener((go) =>
                            {
                                Body3DController.Instance.AddMoveObj(gameObject);
                            });
                        }
                        // Recomputes drag enablement at once from the new toggle value and the
                        // current status.
                        RefreshDrag();
                        // An off removes the registration, and so does destroying the object.
                        if (isOn) TypeEventSystem.Global.Register<OnBody3DDragChanged>(OnBody3DDragHandler).UnRegisterWhenGameObjectDestroyed(this); 
                        else TypeEventSystem.Global.UnRegister<OnBody3DDragChanged>(OnBody3DDragHandler);
                    }
                    
                    // Sent for on and off in every status, so listeners see each selection change.
                    TypeEventSystem.Global.Send(new OnBody3DSelected()
                    {
                        isOn = isOn,
                        obj = gameObject
                    });
                });
            }
        }
        

    }
    void OnMouseDown()
    {
        // Example: presses at 2.00 s and 2.25 s give 0.25 < 0.3, a double click; presses at 2.00 s
        // and 2.40 s do not.
        float timeSinceLastClick = Time.time - lastClickTime;
        if (timeSinceLastClick < doubleClickTimeThreshold)
        {
            OnDoubleClick();
        }
        // Updated after the check, so a third quick press pairs with the second and fires again.
        lastClickTime = Time.time;
    }

    public void OnDoubleClick()
    {
        // In Drag status the double click goes to the drag component instead of the camera.
        if (Body3DController.Instance.CheckStatus(Body3DController.Status.Drag))
        {
            IObjDrag drag = gameObject.GetComponent<IObjDrag>();
            if (drag != null)
            {
                drag.OnDoubleClick();
            }
        }
        else
        {
            // In Active status a double click does nothing.
            if (!Body3DController.Instance.CheckStatus(Body3DController.Status.Active))
            {
                float dis = 1;
                // FocusDistance is a config string; if it does not parse, distance 1 is used, with
                // the same last argument 0.5 in both branches.
                if (float.TryParse(body.FocusDistance,out dis))
                {
                    Show3DCamera.instance.FocusObj(gameObject.transform.position,dis,0.5f);   
                }
                else
                {
                    Show3DCamera.instance.FocusObj(gameObject.transform.position,1,0.5f);
                }
            }
        }
    }

    
    private void OnBody3DDragHandler(OnBody3DDragChanged drag)
    {
        RefreshDrag();
    }
    /// <summary>
    /// Dragging is on only when the toggle is on and the controller is in Drag status; until both
    /// the toggle and the drag component exist nothing changes.
    /// </summary>
    public void RefreshDrag()
    {
        if (objToggle != null && objDrag!=null)
        {
            objDrag.isOn = objToggle.isOn && Body3DController.Instance.CheckStatus(Body3DController.Status.Drag);
        }
    }
    
}
