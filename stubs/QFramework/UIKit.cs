// Stand-in for QFramework's UIKit: panels loaded from views by type name, kept under a UI root with
// one layer per UILevel, and their Init/Open/Show/Hide/Close lifecycle.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace QFramework
{
    /// <summary>
    /// Keeps at most one loaded panel per type. The first open instantiates the Resources view
    /// named after the type under that level's layer of a screen-sized root and initialises it,
    /// while later opens bring it to the front; every open then calls Open and Show. CloseSelf
    /// drops the panel from the table and destroys it, and an engine reset clears the table and
    /// root.
    /// </summary>
    public enum UILevel { Common, PopUI }

    public interface IUIData { }

    public class UIPanelData : IUIData { }

    public class CustomState { }

    public abstract class UIPanel : MonoBehaviour
    {
        protected IUIData mUIData;

        protected virtual void OnInit(IUIData uiData = null) { }
        protected virtual void OnOpen(IUIData uiData = null) { }
        protected virtual void OnShow() { }
        protected virtual void OnHide() { }
        protected virtual void OnClose() { }
        protected virtual void ClearUIComponents() { }

        internal void Init(IUIData uiData) => OnInit(uiData);
        internal void Open(IUIData uiData) => OnOpen(uiData);

        public void Show()
        {
            gameObject.SetActive(true);
            OnShow();
        }

        public void Hide()
        {
            OnHide();
            gameObject.SetActive(false);
        }

        /// <summary>OnClose, then the panel is destroyed; the next open loads it anew.</summary>
        public void CloseSelf()
        {
            UIKit.Forget(this);
            OnClose();
            Destroy(gameObject);
        }
    }

    public static class UIKit
    {
        static readonly Dictionary<Type, UIPanel> sPanels = new Dictionary<Type, UIPanel>();
        static GameObject sRoot;
        static UIKit() { Engine.Resetting += () => { sPanels.Clear(); sRoot = null; }; }

        /// <summary>The loaded panel of type T (shown or hidden), or null.</summary>
        public static T GetPanel<T>() where T : UIPanel =>
            sPanels.TryGetValue(typeof(T), out var panel) && panel != null ? (T)panel : null;

        /// <summary>Loads view typeof(T).Name the first time (then Init), then Open and Show.</summary>
        public static IEnumerator OpenPanelAsync<T>(UILevel level = UILevel.Common, IUIData uiData = null) where T : UIPanel
        {
            var panel = GetPanel<T>();
            if (panel == null)
            {
                var prefab = Resources.Load<GameObject>(typeof(T).Name);
                if (prefab == null) throw new InvalidOperationException("UIKit: no view named " + typeof(T).Name);
                var go = Object.Instantiate(prefab);
                go.name = typeof(T).Name;
                go.transform.SetParent(Layer(level), false);
                panel = go.GetComponent<T>();
                sPanels[typeof(T)] = panel;
                panel.Init(uiData);
            }
            else panel.transform.SetAsLastSibling();
            panel.Open(uiData);
            panel.Show();
            yield break;
        }

        public static void HidePanel<T>() where T : UIPanel
        {
            var panel = GetPanel<T>();
            if (panel != null) panel.Hide();
        }

        internal static void Forget(UIPanel panel) => sPanels.Remove(panel.GetType());

        static Transform Layer(UILevel level)
        {
            if (sRoot == null)
            {
                // An overlay canvas: the root covers the screen, so world positions are screen pixels.
                sRoot = new GameObject("UIRoot", typeof(RectTransform));
                Object.DontDestroyOnLoad(sRoot);
                var rt = (RectTransform)sRoot.transform;
                rt.sizeDelta = new Vector2(Screen.width, Screen.height);
                rt.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
                foreach (UILevel l in Enum.GetValues(typeof(UILevel)))
                {
                    var layer = (RectTransform)new GameObject(l.ToString(), typeof(RectTransform)).transform;
                    layer.SetParent(sRoot.transform, false);
                    layer.anchorMin = Vector2.zero; layer.anchorMax = Vector2.one; layer.sizeDelta = Vector2.zero;
                }
            }
            return sRoot.transform.Find(level.ToString());
        }
    }
}
