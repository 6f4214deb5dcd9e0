// Stand-in for the Turing.Samples drag sample: drags the object with the pointer on the camera-facing plane through it.
using UnityEngine;
using UnityEngine.EventSystems;

namespace Turing.Samples
{
    public class Draggable : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        Plane plane; Vector3 offset; Camera cam;

        bool Hit(PointerEventData e, out Vector3 point)
        {
            var ray = cam.ScreenPointToRay(e.position);
            bool ok = plane.Raycast(ray, out float d);
            point = ray.GetPoint(d);
            return ok;
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            cam = eventData.pressEventCamera != null ? eventData.pressEventCamera : Camera.main;
            if (cam == null) return;
            plane = new Plane(-cam.transform.forward, transform.position);
            offset = Hit(eventData, out var p) ? transform.position - p : Vector3.zero;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (cam != null && Hit(eventData, out var p)) transform.position = p + offset;
        }

        public virtual void OnEndDrag(PointerEventData eventData) => cam = null;
    }
}
