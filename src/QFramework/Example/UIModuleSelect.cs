/*
 * Lists the modules of App.xml whose AppType matches Global.appType or is All, cloning the BtnItem
 * template under Content once per match. A click stores the module as Global.Instance.curModule,
 * hides this panel, has Body3DController attach items to the module's leaf parts, then opens
 * UIBody3D with the module's root body.
 */
using QFramework;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using XMLTool;

namespace QFramework.Example
{
	/// <summary>
	/// One button per module of the chosen mode (or of every mode); a click opens that module in
	/// the body viewer.
	/// </summary>
	public class UIModuleSelect : UIPanel
	{
		private UIModuleSelectData mPrivateData = null;

		public const string Name = "UIModuleSelect";

		[SerializeField]
		public RectTransform Content;
		[SerializeField]
		public Button BtnItem;

		protected override void OnInit(IUIData uiData = null)
		{
			mData = uiData as UIModuleSelectData ?? new UIModuleSelectData();
		}

		protected override void OnOpen(IUIData uiData = null)
		{
			// Rebuilt on every open, since the mode may have changed since the last one.
			Content.RemoveAllChildren();
			foreach (var module in Global.Instance.appData.modules)
			{
				// A module marked All passes the filter in every mode.
				if (module.AppType != Global.appType && module.AppType != Global.AppType.All)
				{
					continue;
				}
				var obj = Instantiate(BtnItem.gameObject, Content);
				obj.name = module.ModuleName;
				// The clone is activated explicitly, so it shows whatever state the template is
				// in.
				obj.SetActive(true);
				obj.transform.Find("Label").GetComponent<TextMeshProUGUI>().text = module.ModuleName;
				// Since C# 5, each foreach pass has its own module variable, so each button opens
				// its own module.
				obj.GetComponent<Button>().onClick.AddListener(() =>
				{
					OpenModule(module);
				});
			}
		}

		private void OpenModule(Module module)
		{
			Global.Instance.curModule = module;
			Hide();
			Body3DController.Instance.InitModule(module);
			UIKit.OpenPanelAsync<UIBody3D>(UILevel.Common, new UIBody3DData() { body = module.body }).ToAction().StartGlobal();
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
			BtnItem = null;
			
			mData = null;
		}

		public UIModuleSelectData Data
		{
			get
			{
				return mData;
			}
		}

		UIModuleSelectData mData
		{
			get
			{
				// Creates empty data on demand, so Data is not null even after ClearUIComponents
				// sets mData to null.
				return mPrivateData ?? (mPrivateData = new UIModuleSelectData());
			}
			set
			{
				mUIData = value;
				mPrivateData = value;
			}
		}
	}
}
