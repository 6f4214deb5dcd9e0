/*
 * Shows a short text hint with an optional icon and voice clip, fading its image and label in and
 * out. Each open reads a UIHintData, fades to full opacity, may schedule a fade-out after the
 * given seconds, and loads and plays the named audio. The fields curAction and loader hold the
 * previous open's delay and load, so the next open can cancel or recycle them first. The panel
 * hides itself on a module quit or on any step status change.
 */
using DG.Tweening;
using QFramework;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace QFramework.Example
{
	public class UIHint : UIPanel
	{
		private ResLoader loader;
		private IAction curAction;
		public const string Name = "UIHint";
		[SerializeField]
		public Image ItemPrefab;
		[SerializeField]
		public TextMeshProUGUI Label;
		[SerializeField]
		public Image Icon;
		private UIHintData mPrivateData = null;
		protected override void OnInit(IUIData uiData = null)
		{
			mData = uiData as UIHintData ?? new UIHintData();
			SetItem(0);
			TypeEventSystem.Global.Register<OnModuleQuit>(arg =>
			{
				Hide();
			}).UnRegisterWhenGameObjectDestroyed(gameObject);
		}

		private void OnStepChanged(OperationController.StepStatusOnChange change)
		{
			Hide();
		}

		protected override void OnOpen(IUIData uiData = null)
		{
			// Registered on each open and dropped when the object is disabled, so step changes
			// close only a hint that is showing.
			TypeEventSystem.Global.Register<OperationController.StepStatusOnChange>(OnStepChanged).UnRegisterWhenDisabled(gameObject);


			mData = uiData as UIHintData ?? new UIHintData();
			// A fade-out still pending from an earlier open is removed so it cannot fade this new
			// hint.
			if (curAction != null)
			{
				curAction.Deinit();
				curAction = null;
			}
			Icon.gameObject.SetActive(mData.isShowIcon);
			Label.text = mData.txt;
			SetItem(1);
			// A time of -1 keeps the hint visible. A value of 3 fades the image and label out
			// three seconds after opening, while the panel itself stays shown.
			if (mData.time != -1)
			{
				curAction = ActionKit.Delay(mData.time, () =>
				{
					SetItem(0);
				});
				curAction.Start(this);
			}
			if (!string.IsNullOrEmpty(mData.audio))
			{
				var path = Global.audioPath + mData.audio;
				// The previous open's loader is recycled before a new one is allocated, so only
				// the latest clip is loaded.
				loader?.Recycle2Cache();
				loader = ResLoader.Allocate();
				loader.Add2Load(LocalAudioResUtil.ToLocalAudioResName(path) , (resultState, res) =>
				{
					if (resultState)
					{
						AudioKit.PlayVoice(res.Asset.As<AudioClip>());
					}
				});
				loader.LoadAsync();
			}
        }

		public void SetItem(float alpha)
		{
			ItemPrefab.DOFade(alpha, 0.5f);
			Label.DOFade(alpha, 0.5f);
			// The icon shows only at full opacity and when the data asks for it; any other alpha,
			// including mid-fade values, hides it at once.
			Icon.gameObject.SetActive(alpha == 1 && mData.isShowIcon);
        }

        protected override void OnShow()
		{
		} 
		 
		protected override void OnHide()
		{
			AudioKit.StopVoice();
		}
		protected override void OnClose()
		{
			SetItem(0);
			if (loader != null)
			{
				loader.Recycle2Cache();
				loader = null;
			}
		}
		
		protected override void ClearUIComponents()
		{
			ItemPrefab = null;
			Label = null;
			Icon = null;
			
			mData = null;
		}
		
		public UIHintData Data
		{
			get
			{
				return mData;
			}
		}
		
		UIHintData mData
		{
			get
			{
				return mPrivateData ?? (mPrivateData = new UIHintData());
			}
			set
			{
				mUIData = value;
				mPrivateData = value;
			}
		}
	}
}
