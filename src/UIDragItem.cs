using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

/// <summary>
/// Lets a UI element be dragged around; the start and end of each drag are announced.
/// </summary>
public class UIDragItem : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public UnityEvent OnBeginDragEvent = new UnityEvent();
    public UnityEvent OnEndDragEvent = new UnityEvent();

    public void OnBeginDrag(PointerEventData eventData)
    {
        OnBeginDragEvent.Invoke();
    }

    public void OnDrag(PointerEventData eventData)
    {
        // Follows the pointer by its movement since the last drag event.
        RectTransform rect = (RectTransform)transform;
        rect.anchoredPosition += eventData.delta;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        OnEndDragEvent.Invoke();
    }
}
