using System;
using QFramework;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace QFramework.Example
{
	/// <summary>
	/// A result with its label; autoHideTime -1 keeps it until its button is pressed.
	/// </summary>
	public class UIResultTipData : UIPanelData
	{
		public string label;
		public bool isRight;
		//隐藏时执行一次
		public Action callback;
		public float autoHideTime = -1;
	}

	/// <summary>
	/// Shows a right or wrong mark with a label; hides on its button or after autoHideTime, and
	/// runs the callback once when it hides.
	/// </summary>
	public class UIResultTip : UIPanel
	{
		private UIResultTipData mPrivateData = null;
		private IAction hideAction;

		public const string Name = "UIResultTip";

		[SerializeField]
		public TextMeshProUGUI Label;
		[SerializeField]
		public Image Right;
		[SerializeField]
		public Image Wrong;
		[SerializeField]
		public Button CloseBtn;

		protected override void OnInit(IUIData uiData = null)
		{
			mData = uiData as UIResultTipData ?? new UIResultTipData();
			CloseBtn.onClick.AddListener(() =>
			{
				Hide();
			});
		}

		protected override void OnOpen(IUIData uiData = null)
		{
			mData = uiData as UIResultTipData ?? new UIResultTipData();
			StopHideAction();
			Label.text = mData.label;
			Right.gameObject.SetActive(mData.isRight);
			Wrong.gameObject.SetActive(!mData.isRight);
			if (mData.autoHideTime != -1)
			{
				hideAction = ActionKit.Delay(mData.autoHideTime, () =>
				{
					Hide();
				});
				hideAction.Start(this);
			}
		}

		private void StopHideAction()
		{
			if (hideAction != null)
			{
				hideAction.Deinit();
				hideAction = null;
			}
		}

		protected override void OnShow()
		{
		}

		protected override void OnHide()
		{
			StopHideAction();
			// Taken off the data first, so a second hide does not run it again.
			var callback = mData.callback;
			mData.callback = null;
			callback?.Invoke();
		}

		protected override void OnClose()
		{

		}


		protected override void ClearUIComponents()
		{
			Label = null;
			Right = null;
			Wrong = null;
			CloseBtn = null;
			
			mData = null;
		}

		public UIResultTipData Data
		{
			get
			{
				return mData;
			}
		}

		UIResultTipData mData
		{
			get
			{
				return mPrivateData ?? (mPrivateData = new UIResultTipData());
			}
			set
			{
				mUIData = value;
				mPrivateData = value;
			}
		}
	}
}
