// Stand-in for HighlightPlus: an outline effect's settings and a trigger that highlights on mouse hover.
using UnityEngine;

namespace HighlightPlus
{
    public class HighlightEffect : MonoBehaviour
    {
        public Color outlineColor = Color.black;
        public float outline = 1;
        public bool highlighted;
    }

    // While enabled, highlights its object's HighlightEffect while the mouse is over the object's collider.
    public class HighlightTrigger : MonoBehaviour
    {
        void Set(bool on) { var h = GetComponent<HighlightEffect>(); if (h != null) h.highlighted = on; }
        void OnMouseEnter() => Set(true);
        void OnMouseExit() => Set(false);
        void OnDisable() => Set(false);
    }
}
