using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A toggle on a 3D object: a click on the object sends OnValueChanged(!isOn), and isOn follows
/// every value the event carries, including ones invoked from outside.
/// </summary>
public class ObjectToggle : MonoBehaviour
{
    public bool isOn;

    [SerializeField]
    private UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
    private bool follow;

    /// <summary>
    /// The first access adds the listener that keeps isOn in step, so it runs before any other
    /// listener, even when the object is inactive and Awake has not run yet.
    /// </summary>
    public UnityEvent<bool> OnValueChanged
    {
        get
        {
            if (!follow)
            {
                follow = true;
                onValueChanged.AddListener(value => isOn = value);
            }
            return onValueChanged;
        }
    }

    //点击物体切换开关
    void OnMouseUpAsButton()
    {
        OnValueChanged.Invoke(!isOn);
    }
}
