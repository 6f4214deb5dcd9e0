/*
 * Shows a small tip with a label and a close button that hides it. All of its setup is wiring that
 * button in OnInit, and the open, show, hide and close steps do nothing extra.
 */
using QFramework;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace QFramework.Example
{
	public class UILittleTipData : UIPanelData
	{
	}
	public class UILittleTip : UIPanel
	{
        public const string Name = "UILittleTip";
        [SerializeField]
        public TextMeshProUGUI Label;
        [SerializeField]
        public Button CloseBtn;
        private UILittleTipData mPrivateData = null;
		protected override void OnInit(IUIData uiData = null)
        {
			// Data passed at init is kept; without it, an empty UILittleTipData is used.
			mData = uiData as UILittleTipData ?? new UILittleTipData();

            CloseBtn.onClick.AddListener(() =>
            {
                Hide();
            });
        }
		
		protected override void OnOpen(IUIData uiData = null)
        {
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
            Label = null;
            CloseBtn = null;
            mData = null;
        }
        
        public UILittleTipData Data
        { 
            get
            {
                return mData;
            }
        }

		/// <summary>
		/// Reading creates empty data on first access. Assigning also sets the base panel's
		/// mUIData, so both hold the same object.
		/// </summary>
		UILittleTipData mData 
        {
            get
            {
                return mPrivateData ?? (mPrivateData = new UILittleTipData());
            }

            set
            {
                mUIData = value;
                mPrivateData = value;
            }
        }
    }
}
