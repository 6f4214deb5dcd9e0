/*
 * Configures a scene device from its XML description: optional outline highlighting, a mesh or box
 * collider, and a hover tip. When a highlight color is set, Init also subscribes to the global
 * string event that enables or disables the highlight trigger, and to step-change events that
 * clear the highlight. Close removes both subscriptions and drops the data references. Clicking
 * the device clears its highlight as well.
 */
using UnityEngine;
using HighlightPlus;
using QFramework;
using UnityEngine.Events;
public class DeviceItem : MonoBehaviour
{
    public XMLTool.Device device;
    public TipItem tipItem;
    public void Init(XMLTool.Device device)
    {
        this.device = device;
        if (!string.IsNullOrEmpty(device.HighColor))
        {
            var high = gameObject.GetOrAddComponent<HighlightEffect>();
            gameObject.GetOrAddComponent<HighlightTrigger>();
            high.outlineColor = device.HighColor.ToColor();
            
            // These subscriptions exist only for devices with a highlight color; Close unregisters
            // both either way.
            StringEventSystem.Global.Register<string[]>(Global.HighLightTrigger, OnHighLightTriggerEvent);
            TypeEventSystem.Global.Register<OperationController.StepStatusOnChange>(OnStepChanged);
        }
        // MeshCollider takes precedence over the box settings; with neither, Init adds no
        // collider.
        if (device.MeshCollider)
        {
            gameObject.GetOrAddComponent<MeshCollider>();
        }else if (!string.IsNullOrEmpty(device.BoxColliderSize))
        {
            BoxCollider box=gameObject.GetOrAddComponent<BoxCollider>();
            // BoxColliderCenter is read only when a size is given.
            box.size= Utility.GetVector3FromStrArray(device.BoxColliderSize);
            if (!string.IsNullOrEmpty(device.BoxColliderCenter))
            {
                box.center = Utility.GetVector3FromStrArray(device.BoxColliderCenter);
            }
        }
        if (!string.IsNullOrEmpty(device.Tip))
        {
            tipItem = gameObject.GetOrAddComponent<TipItem>();
            tipItem.Set(device.Tip);
        }
    }

    /// <summary>
    /// Any step change clears the outline highlight, whichever step it is.
    /// </summary>
    private void OnStepChanged(OperationController.StepStatusOnChange change)
    {
        
        var high = gameObject.GetComponent<HighlightEffect>();
        if (high != null)
        {
            high.highlighted = false;
        }

        
    }

    public void Close()
    {
        device = null;
        tipItem = null;
        StringEventSystem.Global.UnRegister<string[]>(Global.HighLightTrigger, OnHighLightTriggerEvent);
        TypeEventSystem.Global.UnRegister<OperationController.StepStatusOnChange>(OnStepChanged);
    }

    void OnHighLightTriggerEvent(string[] obj)
    {
        // obj[0] is the on/off flag, and an unparsable value makes TryParse yield false, disabling
        // the trigger. With one element every device reacts; with a second, only the device whose
        // Name matches it.
        if (obj.Length > 0)
        {
            bool Enabled = true;
            bool.TryParse(obj[0], out Enabled);

            if (obj.Length==1 || (obj.Length>1 && obj[1] == device.Name))
            {
                if (gameObject.GetComponent<HighlightTrigger>() != null)
                {
                    gameObject.GetComponent<HighlightTrigger>().enabled = Enabled;
                }
                else
                {
                    Debug.LogError(device.Name + "身上没有高亮组件");
                }
            }
        }
    }
    
    

    //添加了点击取消高亮，设备上添加MeshCollider，否则能射线检测不到
    void OnMouseUpAsButton()
    {
        var high = gameObject.GetComponent<HighlightEffect>();
        if (high != null)
        {
            high.highlighted = false;
        }
    }
}
