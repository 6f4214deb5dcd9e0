using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A part that can be dragged while isOn; OnDragEnd reports each finished drag and OnDoubleClick
/// sends the part back to where it started.
/// </summary>
public interface IObjDrag
{
    bool isOn { get; set; }

    //拖拽结束
    UnityEvent<GameObject> OnDragEnd { get; }

    //双击还原
    void OnDoubleClick();
}
