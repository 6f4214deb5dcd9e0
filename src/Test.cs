using UnityEngine;
using QFramework;
using UnityEngine.EventSystems;

public class Test : MonoBehaviour
{
    private void Awake()
    {
        // Any OnBody3DDragChanged event unlocks dragging on this object. The event's contents are
        // not read.
        TypeEventSystem.Global.Register<OnBody3DDragChanged>(OnBody3DDragHandler);
    }
    private void OnBody3DDragHandler(OnBody3DDragChanged changed)
    {
        ((IObjDrag)GetComponent<TuringDraggableEx>()).isOn = true;
    }
}
