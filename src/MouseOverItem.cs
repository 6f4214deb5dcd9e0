using UnityEngine.EventSystems;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Shows a list of objects while the pointer is over this UI element and hides them when it leaves;
/// Awake hides them at start, and a null list is ignored.
/// </summary>
public class MouseOverItem : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public void OnPointerEnter(PointerEventData eventData)
    {
        SetItem(true);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        SetItem(false);
    }

    public List<GameObject> objs;

    void Awake()
    {
        SetItem(false);
    }

    public void SetItem(bool isActive)
    {
        if (objs != null)
        {
            foreach (var obj in objs)
            {
                obj.SetActive(isActive);
            }
        }
    }
}
