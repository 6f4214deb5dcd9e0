/*
 * Builds a column of text buttons from UIBtnsData.btns each time the panel opens, and clicking any
 * of them only hides the panel. The panel also hides on a module quit or on any step status change
 * that OperationController reports.
 */
using System.Collections.Generic;
using QFramework;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace QFramework.Example
{
	public class UIBtnsData : UIPanelData
	{
        public List<string> btns = new List<string>();
    }

	public class UIBtns : UIPanel
	{
		private UIBtnsData mPrivateData = null;

		public const string Name = "UIBtns";

		[SerializeField]
		public RectTransform BtnContent;
		[SerializeField]
		public Button BtnPrefab;

		protected override void OnInit(IUIData uiData = null)
		{
			mData = uiData as UIBtnsData ?? new UIBtnsData();
			TypeEventSystem.Global.Register<OnModuleQuit>(quit =>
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
			// This is registered on each open and dropped when the object is disabled, so the step
			// listener lives only while the panel is showing.
			TypeEventSystem.Global.Register<OperationController.StepStatusOnChange>(OnStepChanged).UnRegisterWhenDisabled(gameObject);
			mData = uiData as UIBtnsData ?? new UIBtnsData();
			// Clears the buttons from the previous open so they don't stack. An empty btns list
			// leaves the area empty.
			BtnContent.RemoveAllChildren();
            foreach (var item in mData.btns)
            {
                var obj=Instantiate(BtnPrefab.gameObject, BtnContent);
                // A button's object name and its label are the same string, so duplicate entries
                // give buttons with duplicate names.
                obj.name = item;
                obj.transform.Find("Label").GetComponent<TextMeshProUGUI>().text = item;
                obj.GetComponent<Button>().onClick.AddListener(() =>
                {
                    Hide();
                });
            }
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
			BtnContent = null;
			BtnPrefab = null;
			
			mData = null;
		}

		public UIBtnsData Data
		{
			get
			{
				return mData;
			}
		}

		UIBtnsData mData
		{
			get
			{
				return mPrivateData ?? (mPrivateData = new UIBtnsData());
			}
			set
			{
				mUIData = value;
				mPrivateData = value;
			}
		}
	}
}
