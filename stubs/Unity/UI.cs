// Stand-in for UnityEngine.UI (graphics, selectables, layout) and UnityEngine.RectTransformUtility.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class RectTransformUtility
    {
        // On an overlay canvas a RectTransform's world position is in screen pixels (rotation and
        // scale are not taken into account here).
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            var p = rect.position;
            localPoint = new Vector2(screenPoint.x - p.x, screenPoint.y - p.y);
            // Always returns true and ignores cam; Unity projects through the camera when one is
            // given and returns false when the point's ray misses the rect's plane.
            return true;
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        public virtual Color color { get => m_Color; set => m_Color = value; }
        public RectTransform rectTransform => transform as RectTransform;
        public virtual Texture mainTexture => Texture2D.whiteTexture;
    }

    public class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        [SerializeField] Sprite m_Sprite;
        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public override Texture mainTexture => sprite != null ? sprite.texture : Texture2D.whiteTexture;

        /// <summary>Sizes the rect to the sprite's pixel size (anchors collapsed to anchorMin).</summary>
        public void SetNativeSize()
        {
            var rt = rectTransform;
            if (sprite == null || rt == null) return;
            rt.anchorMax = rt.anchorMin;
            // Uses the sprite's raw pixel size; Unity divides it by the image's pixels per unit,
            // which depends on the sprite and the canvas reference pixels per unit.
            rt.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
        }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] Texture m_Texture;
        public Texture texture { get => m_Texture; set => m_Texture = value; }
        public override Texture mainTexture => texture != null ? texture : Texture2D.whiteTexture;
    }

    public class Mask : MonoBehaviour { }

    public class Selectable : MonoBehaviour, IPointerDownHandler, ISelectHandler
    {
        [SerializeField] bool m_Interactable = true;
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
        protected bool IsActive() => isActiveAndEnabled;
        /// <summary>
        /// Only the serialized flag counts here; Unity also returns false when a CanvasGroup above
        /// blocks interaction.
        /// </summary>
        public virtual bool IsInteractable() => m_Interactable;
        // A press on an interactable selectable selects it.
        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && IsActive() && IsInteractable()) Pointer.Select(gameObject, eventData);
        }
        public virtual void OnSelect(BaseEventData eventData) { }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && IsActive() && IsInteractable()) m_OnClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] ToggleGroup m_Group;
        [SerializeField] bool m_IsOn;

        public bool isOn { get => m_IsOn; set => Set(value, true); }
        public void SetIsOnWithoutNotify(bool value) => Set(value, false);

        public ToggleGroup group { get => m_Group; set => SetToggleGroup(value, true); }

        void OnEnable() => SetToggleGroup(m_Group, false);
        void OnDisable() { if (m_Group != null) m_Group.UnregisterToggle(this); }

        void SetToggleGroup(ToggleGroup newGroup, bool setMember)
        {
            if (m_Group != null) m_Group.UnregisterToggle(this);
            if (setMember) m_Group = newGroup;
            if (newGroup != null && IsActive())
            {
                newGroup.RegisterToggle(this);
                if (isOn) newGroup.NotifyToggleOn(this);
            }
        }

        // Turning on switches the group's others off (before this toggle's own callback); a
        // toggle that is the group's last one on stays on when the group forbids switching off.
        void Set(bool value, bool sendCallback)
        {
            if (m_IsOn == value) return;
            m_IsOn = value;
            if (m_Group != null && m_Group.isActiveAndEnabled && IsActive())
            {
                // A refused switch-off returns here without invoking onValueChanged; Unity forces
                // the toggle back on, calls NotifyToggleOn and still invokes the callback with
                // true.
                if (!m_IsOn && !m_Group.allowSwitchOff && !m_Group.AnyTogglesOn()) { m_IsOn = true; return; }
                if (m_IsOn) m_Group.NotifyToggleOn(this, sendCallback);
            }
            if (sendCallback) onValueChanged.Invoke(m_IsOn);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && IsActive() && IsInteractable()) isOn = !isOn;
        }
    }

    public class ToggleGroup : MonoBehaviour
    {
        [SerializeField] bool m_AllowSwitchOff;
        public bool allowSwitchOff { get => m_AllowSwitchOff; set => m_AllowSwitchOff = value; }
        [NonSerialized] readonly List<Toggle> toggles = new List<Toggle>();

        void Start() => EnsureValidState();
        void OnEnable() => EnsureValidState();

        public void RegisterToggle(Toggle toggle) { if (!toggles.Contains(toggle)) toggles.Add(toggle); }
        public void UnregisterToggle(Toggle toggle) => toggles.Remove(toggle);
        public bool AnyTogglesOn() => toggles.Exists(t => t.isOn);

        public void NotifyToggleOn(Toggle toggle, bool sendCallback = true)
        {
            // A toggle not registered in this group is not rejected here; Unity throws an
            // ArgumentException for it.
            foreach (var t in toggles.ToArray())
                if (t != toggle) { if (sendCallback) t.isOn = false; else t.SetIsOnWithoutNotify(false); }
        }

        // Keeps exactly one toggle on unless switching off is allowed (then at most one).
        public void EnsureValidState()
        {
            if (!allowSwitchOff && !AnyTogglesOn() && toggles.Count != 0) toggles[0].isOn = true;
            var on = toggles.FindAll(t => t.isOn);
            for (int i = 1; i < on.Count; i++) on[i].isOn = false;
        }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        [SerializeField] float m_MinValue;
        [SerializeField] float m_MaxValue = 1;
        [SerializeField] bool m_WholeNumbers;
        [SerializeField] float m_Value;
        [SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();

        public float minValue { get => m_MinValue; set { if (m_MinValue != value) { m_MinValue = value; Set(m_Value); } } }
        public float maxValue { get => m_MaxValue; set { if (m_MaxValue != value) { m_MaxValue = value; Set(m_Value); } } }
        public bool wholeNumbers { get => m_WholeNumbers; set { if (m_WholeNumbers != value) { m_WholeNumbers = value; Set(m_Value); } } }
        public virtual float value { get => wholeNumbers ? Mathf.Round(m_Value) : m_Value; set => Set(value); }
        public SliderEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }

        // Clamped to [minValue, maxValue] (rounded when wholeNumbers); fires only on a change.
        void Set(float input)
        {
            float v = Mathf.Clamp(input, minValue, maxValue);
            if (wholeNumbers) v = Mathf.Round(v);
            if (m_Value == v) return;
            m_Value = v;
            m_OnValueChanged.Invoke(v);
        }
    }

    [Serializable]
    public class RectOffset
    {
        public int left { get; set; }
        public int right { get; set; }
        public int top { get; set; }
        public int bottom { get; set; }
    }

    public abstract class LayoutGroup : MonoBehaviour
    {
        [SerializeField] protected RectOffset m_Padding = new RectOffset();
        public RectOffset padding { get => m_Padding; set => m_Padding = value; }
        protected RectTransform rectTransform => transform as RectTransform;

        // The RectTransforms of the children active in the hierarchy, in sibling order.
        protected List<RectTransform> rectChildren
        {
            get
            {
                var list = new List<RectTransform>();
                for (int i = 0; i < transform.childCount; i++)
                    if (transform.GetChild(i) is RectTransform rt && rt.gameObject.activeInHierarchy) list.Add(rt);
                return list;
            }
        }

        [NonSerialized] readonly float[] preferred = new float[2];
        public virtual float preferredWidth => preferred[0];
        public virtual float preferredHeight => preferred[1];

        public virtual void CalculateLayoutInputHorizontal() { }   // rectChildren is computed on use
        public abstract void CalculateLayoutInputVertical();
        public abstract void SetLayoutHorizontal();
        public abstract void SetLayoutVertical();

        protected void SetLayoutInputForAxis(float totalMin, float totalPreferred, float totalFlexible, int axis)
        {
            // Only the preferred total is kept; Unity also stores the min and flexible totals.
            preferred[axis] = totalPreferred;
        }

        // Places a child with top-left anchoring: pos is measured from the left (axis 0) or down
        // from the top (axis 1) of this rect.
        protected void SetChildAlongAxis(RectTransform rect, int axis, float pos, float size)
        {
            if (rect == null) return;
            // Both axes' anchors are set on every call; Unity's SetInsetAndSizeFromParentEdge
            // changes only the given axis's anchor.
            rect.anchorMin = new Vector2(0, 1);
            rect.anchorMax = new Vector2(0, 1);
            Vector2 sd = rect.sizeDelta, ap = rect.anchoredPosition;
            if (axis == 0) { sd.x = size; ap.x = pos + size * rect.pivot.x; }
            else { sd.y = size; ap.y = -pos - size * (1f - rect.pivot.y); }
            rect.sizeDelta = sd;
            rect.anchoredPosition = ap;
        }

        protected virtual void OnEnable() { }
        protected virtual void OnRectTransformDimensionsChange() { }
    }

    public static class LayoutUtility
    {
        // An active, enabled LayoutGroup on the rect reports its preferred size; otherwise the
        // rect's own size is used.
        public static float GetPreferredWidth(RectTransform rect)
        {
            var g = Group(rect);
            // This stub falls back to the rect's own width; Unity asks every ILayoutElement on the
            // rect, such as Image, and gives 0 when there is none.
            if (g == null) return rect.rect.width;
            g.CalculateLayoutInputHorizontal();
            return g.preferredWidth;
        }

        public static float GetPreferredHeight(RectTransform rect)
        {
            var g = Group(rect);
            if (g == null) return rect.rect.height;
            g.CalculateLayoutInputHorizontal();
            g.CalculateLayoutInputVertical();
            return g.preferredHeight;
        }

        static LayoutGroup Group(RectTransform rect)
        {
            var g = rect.GetComponent<LayoutGroup>();
            return g != null && g.isActiveAndEnabled ? g : null;
        }
    }
}
