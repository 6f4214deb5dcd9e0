// Stand-in for UnityEngine.EventSystems: pointer event data, the handler interfaces, and the host
// class Pointer that plays the input module's part (delivery as ExecuteEvents does it).
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerMoveHandler : IEventSystemHandler { void OnPointerMove(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }

    public class BaseEventData { }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0 }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public InputButton button { get; set; }
        public Camera pressEventCamera { get; set; }
    }

    /// <summary>
    /// Host side: plays a pointer over a given object. Down, click and drag go to the nearest
    /// object (self, then ancestors) with an active, enabled handler; enter, exit and move go to the
    /// object and each of its ancestors, as Unity's hover handling does. An object that is not
    /// active in the hierarchy cannot be under the pointer and gets nothing. The event camera is
    /// null for UI (overlay canvas) and Camera.main for a 3D object.
    /// </summary>
    public static class Pointer
    {
        static GameObject selected;
        static Pointer() { Engine.Resetting += () => selected = null; }

        public static void Click(GameObject go, Vector2? position = null)
        {
            if (!Over(go)) return;
            var e = Data(go, position ?? Center(go));
            var press = Press(go, e);
            var click = Handler<IPointerClickHandler>(go);
            if (click != null && click == press) Execute<IPointerClickHandler>(click, h => h.OnPointerClick(e));
        }

        public static void Enter(GameObject go) { if (Over(go)) { var e = Data(go, Center(go)); Chain<IPointerEnterHandler>(go, h => h.OnPointerEnter(e)); } }
        public static void Exit(GameObject go) { if (Over(go)) { var e = Data(go, Center(go)); Chain<IPointerExitHandler>(go, h => h.OnPointerExit(e)); } }
        public static void Move(GameObject go, Vector2 position) { if (Over(go)) { var e = Data(go, position); Chain<IPointerMoveHandler>(go, h => h.OnPointerMove(e)); } }

        /// <summary>Press at from, begin drag, `steps` drag events adding up to delta, end drag.</summary>
        public static void Drag(GameObject go, Vector2 from, Vector2 delta, int steps = 1)
        {
            if (!Over(go)) return;
            steps = Math.Max(1, steps);
            var e = Data(go, from);
            Press(go, e);
            var drag = Handler<IDragHandler>(go);
            if (drag != null)
            {
                Execute<IBeginDragHandler>(drag, h => h.OnBeginDrag(e));
                for (int i = 1; i <= steps; i++)
                {
                    e.delta = new Vector2(delta.x / steps, delta.y / steps);
                    e.position = new Vector2(from.x + delta.x * i / steps, from.y + delta.y * i / steps);
                    Execute<IDragHandler>(drag, h => h.OnDrag(e));
                }
                Execute<IEndDragHandler>(drag, h => h.OnEndDrag(e));
            }
        }

        /// <summary>Makes go the selected object; it gets OnSelect unless it already was selected.</summary>
        internal static void Select(GameObject go, BaseEventData e)
        {
            if (selected == go) return;
            selected = go;
            Execute<ISelectHandler>(go, h => h.OnSelect(e ?? new BaseEventData()));
        }

        static bool Over(GameObject go) => go != null && go.activeInHierarchy;

        static PointerEventData Data(GameObject go, Vector2 position)
        {
            var cam = go.transform is RectTransform ? null : Camera.main;
            return new PointerEventData { position = position, pressEventCamera = cam };
        }

        static Vector2 Center(GameObject go)
        {
            if (go.transform is RectTransform rt)
                return new Vector2(rt.position.x + rt.rect.center.x, rt.position.y + rt.rect.center.y);
            var cam = Camera.main;
            if (cam == null) return Vector2.zero;
            var p = cam.WorldToScreenPoint(go.transform.position);
            return new Vector2(p.x, p.y);
        }

        // Pointer down: a press elsewhere than the selection deselects; the press goes to the
        // down handler, or else to the click handler.
        static GameObject Press(GameObject go, PointerEventData e)
        {
            if (Handler<ISelectHandler>(go) != selected) selected = null;
            return ExecuteHierarchy<IPointerDownHandler>(go, h => h.OnPointerDown(e)) ?? Handler<IPointerClickHandler>(go);
        }

        static List<T> Receivers<T>(GameObject go)
        {
            var list = new List<T>();
            if (go == null || !go.activeInHierarchy) return list;
            foreach (var c in go.GetComponents<Component>())
                if (c is T h && (!(c is Behaviour b) || b.isActiveAndEnabled)) list.Add(h);
            return list;
        }

        static void Execute<T>(GameObject go, Action<T> call) { foreach (var h in Receivers<T>(go)) call(h); }

        static GameObject Handler<T>(GameObject go)
        {
            for (var t = go != null ? go.transform : null; t != null; t = t.parent)
                if (Receivers<T>(t.gameObject).Count > 0) return t.gameObject;
            return null;
        }

        static GameObject ExecuteHierarchy<T>(GameObject go, Action<T> call)
        {
            var target = Handler<T>(go);
            if (target != null) Execute(target, call);
            return target;
        }

        static void Chain<T>(GameObject go, Action<T> call)
        {
            var objs = new List<GameObject>();
            for (var t = go.transform; t != null; t = t.parent) objs.Add(t.gameObject);
            foreach (var o in objs) Execute(o, call);
        }
    }
}
