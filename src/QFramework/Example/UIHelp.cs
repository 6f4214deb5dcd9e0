/*
 * Slides the help content in from below on open and back out on Back, and hides the panel only
 * after the slide-out ends.
 */
using DG.Tweening;
using QFramework;
using UnityEngine;
using UnityEngine.UI;

namespace QFramework.Example
{
	public class UIHelpData : UIPanelData
	{
	}

	public class UIHelp : UIPanel
	{
		private UIHelpData mPrivateData = null;

		public const string Name = "UIHelp";

		[SerializeField]
		public RectTransform Content;
		[SerializeField]
		public Button Back;
		[SerializeField]
		public Image Img;

		protected override void OnInit(IUIData uiData = null)
		{
			mData = uiData as UIHelpData ?? new UIHelpData();
			Back.onClick.AddListener(() =>
			{
				// Hide waits for OnComplete, so the panel stays visible through the 0.3 second
				// slide down to y -1000.
				Content.DOAnchorPosY(-1000,.3f).OnComplete(() =>
				{
					Hide();
				});
			});
        }
		protected override void OnOpen(IUIData uiData = null)
		{
			// The start position is reset on every open, so the slide-in always covers 1000 units,
			// even after an earlier slide-out.
			Content.anchoredPosition = new Vector2(0,-1000);
			Content.DOAnchorPosY(0, .3f);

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
			Content = null;
			Back = null;
			Img = null;
			
			mData = null;
		}

		public UIHelpData Data
		{
			get
			{
				return mData;
			}
		}

		UIHelpData mData
		{
			get
			{
				return mPrivateData ?? (mPrivateData = new UIHelpData());
			}
			set
			{
				mUIData = value;
				mPrivateData = value;
			}
		}
	}
}
