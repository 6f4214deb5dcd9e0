using UnityEngine;
using QFramework;
using UnityEngine.EventSystems;

public class Test : MonoBehaviour
{
    private void Awake()
    {
        // Any OnBody3DDragChanged event unlocks dragging on this object. The event's contents are
        // not read. The listener goes with the object.
        TypeEventSystem.Global.Register<OnBody3DDragChanged>(OnBody3DDragHandler).UnRegisterWhenGameObjectDestroyed(gameObject);
    }
    private void OnBody3DDragHandler(OnBody3DDragChanged changed)
    {
        ((IObjDrag)GetComponent<TuringDraggableEx>()).isOn = true;
    }
}
