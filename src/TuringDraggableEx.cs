/*
 * Wraps Draggable so dragging works only after isOn is set through IObjDrag; Start sets it to
 * false. While it is off, drag events snap the object back to where the drag began. A finished
 * drag raises OnDragEnd with this object, and OnDoubleClick tweens the object back to its Start
 * position.
 */
using Turing.Samples;
using UnityEngine;
using UnityEngine.EventSystems;
using QFramework;
using UnityEngine.Events;
using DG.Tweening;
public class TuringDraggableEx : Draggable, IObjDrag
{
    private void Start()
    {
        isOn = false;
        startPosition = this.gameObject.transform.position;
    }
    private bool isOn;
    bool IObjDrag.isOn { get => isOn; set => isOn = value; }

    private UnityEvent<GameObject> OnDragEnd;
    /// <summary>
    /// Created on first access through the interface, so listeners added there are the ones invoked
    /// when a drag ends; until then the field is null and OnEndDrag skips it.
    /// </summary>
    UnityEvent<GameObject> IObjDrag.OnDragEnd => OnDragEnd ??= new UnityEvent<GameObject>();

    private Vector3 beginPos;
    public override void OnBeginDrag(PointerEventData eventData)
    {
        Debug.LogError(string.Format("OnBeginDrag:{0}", isOn));
        beginPos = this.gameObject.Position();
        if (!isOn)
        {
            gameObject.transform.position=beginPos;
            return;
        }

        base.OnBeginDrag(eventData);
    }
    public override void OnDrag(PointerEventData eventData)
    {
        Debug.LogError(string.Format("OnDrag:{0}", isOn));
        if (isOn)
        {
            base.OnDrag(eventData);
            return;
        }
        gameObject.transform.position = beginPos;
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        Debug.LogError(string.Format("OnEndDrag:{0}", isOn));
        if (isOn) 
        {
            base.OnEndDrag(eventData);
            OnDragEnd?.Invoke(gameObject);
        }
    }

    Vector3 startPosition;
    public void OnDoubleClick()
    {
        transform.DOMove(startPosition, 0.1f);
    }
}
