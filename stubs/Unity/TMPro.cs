// Stand-in for TextMeshPro (TMPro): text graphics and the input field.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = "";
        [SerializeField] protected float m_fontSize = 36;
        [NonSerialized] Material m_fontMaterial;   // not copied by Instantiate: each text makes its own

        public string text { get => m_text; set => m_text = value; }
        public float fontSize { get => m_fontSize; set => m_fontSize = value; }

        /// <summary>This text's own material instance, made on first read.</summary>
        public Material fontMaterial
        {
            get
            {
                if (m_fontMaterial == null) m_fontMaterial = new Material(Shader.Find("TextMeshPro/Distance Field"));
                return m_fontMaterial;
            }
        }
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_InputField : Selectable
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class SelectionEvent : UnityEvent<string> { }

        [SerializeField] protected string m_Text = "";
        [SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();
        [SerializeField] SelectionEvent m_OnSelect = new SelectionEvent();

        public OnChangeEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public SubmitEvent onEndEdit { get => m_OnEndEdit; set => m_OnEndEdit = value; }
        public SelectionEvent onSelect { get => m_OnSelect; set => m_OnSelect = value; }

        /// <summary>Setting a different text fires onValueChanged (null counts as empty).</summary>
        public string text
        {
            get => m_Text;
            set
            {
                value ??= "";
                if (m_Text == value) return;
                m_Text = value;
                m_OnValueChanged.Invoke(m_Text);
            }
        }

        // Being selected (a click on it, or Type) fires onSelect with the current text.
        public override void OnSelect(BaseEventData eventData) => m_OnSelect.Invoke(m_Text);

        /// <summary>Host side: selects the field, types the text and ends the edit (onEndEdit).</summary>
        public void Type(string text)
        {
            if (!IsActive() || !IsInteractable()) return;
            Pointer.Select(gameObject, null);
            this.text = text;
            m_OnEndEdit.Invoke(m_Text);
        }
    }
}
