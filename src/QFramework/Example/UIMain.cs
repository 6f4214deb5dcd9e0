/*
 * Holds the main screen's title image. The panel has no behaviour beyond storing its open data and
 * clearing its reference on cleanup.
 */
using QFramework;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace QFramework.Example
{
	public class UIMainData : UIPanelData
	{
	}
	public class UIMain : UIPanel
	{
        public const string Name = "UIMain";
        [SerializeField]
        public Image TitleImg;
        private UIMainData mPrivateData = null;
		protected override void OnInit(IUIData uiData = null)
        {
			// Uses the init data when it is a UIMainData, otherwise an empty one.
			mData = uiData as UIMainData ?? new UIMainData();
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
            TitleImg = null;
            mData = null;
        }
        
        public UIMainData Data
        { 
            get
            {
                return mData;
            }
        }

		/// <summary>
		/// Reading creates empty data if none is set; writing also stores the value in the base
		/// panel's mUIData.
		/// </summary>
		UIMainData mData 
        {
            get
            {
                return mPrivateData ?? (mPrivateData = new UIMainData());
            }

            set
            {
                mUIData = value;
                mPrivateData = value;
            }
        }
    }
}
