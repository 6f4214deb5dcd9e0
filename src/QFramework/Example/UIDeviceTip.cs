/*
 * Shows a text tip whose Point marker follows the screen position that Utility.GetScreenPosByObj
 * gives for this panel's RectTransform. The position is updated every frame while the marker is
 * active. Set writes the label and Active shows or hides the marker.
 */
using System;
using QFramework;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace QFramework.Example
{
	public class UIDeviceTipData : UIPanelData
	{
	}

	public class UIDeviceTip : UIPanel
	{
		private UIDeviceTipData mPrivateData = null;

		public const string Name = "UIDeviceTip";

		[SerializeField]
		public RectTransform Point;
		[SerializeField]
		public TextMeshProUGUI Label;

		protected override void OnInit(IUIData uiData = null)
		{
			mData = uiData as UIDeviceTipData ?? new UIDeviceTipData();
            TypeEventSystem.Global.Register<OnModuleQuit>(arg =>
            {
                Hide();
            }).UnRegisterWhenGameObjectDestroyed(gameObject);
			
		}
		protected override void OnOpen(IUIData uiData = null)
		{
		}
		void Update()
		{
			// The if covers only the next line, so a hidden marker is not moved.
			if(Point.gameObject.activeSelf)
			Point.anchoredPosition = Utility.GetScreenPosByObj(transform as RectTransform);
		}
		public void Set(string txt)
		{
			// The pattern matches a backslash followed by n, so those two characters in the input
			// become a real line break.
			Label.text = Regex.Replace(txt, @"\\n", "\n");
		}
		public void Active(bool active)
		{
			Point.gameObject.SetActive(active);
        }
		protected override void OnShow()
		{
		}

		protected override void OnHide()
		{
		}

		protected override void OnClose()
		{

		}


		protected override void ClearUIComponents()
		{
			Point = null;
			Label = null;
			
			mData = null;
		}

		public UIDeviceTipData Data
		{
			get
			{
				return mData;
			}
		}

		UIDeviceTipData mData
		{
			get
			{
				return mPrivateData ?? (mPrivateData = new UIDeviceTipData());
			}
			set
			{
				mUIData = value;
				mPrivateData = value;
			}
		}
	}
}
