/*
 * Lets the user choose between study mode and exam mode. Either button hides this panel, sets the
 * global app type and opens the module selection panel asynchronously, so the two paths differ
 * only in the mode they set.
 */
using QFramework;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace QFramework.Example
{
	public class UIModeSelectData : UIPanelData
	{
	}
	public class UIModeSelect : UIPanel
	{
        public const string Name = "UIModeSelect";
        [SerializeField]
        public Image TitleImg;
        [SerializeField]
        public Button TechBtn;
        [SerializeField]
        public Button ExamBtn;
        private UIModeSelectData mPrivateData = null;
		protected override void OnInit(IUIData uiData = null)
        {
			// Falls back to empty data when none of this type is given.
			mData = uiData as UIModeSelectData ?? new UIModeSelectData();

            TechBtn.onClick.AddListener(() =>
            {
                Hide();
                // Set before the module selection panel is requested, so the mode is already in
                // place when that panel opens.
                Global.appType = Global.AppType.Study;
                // Started with StartGlobal rather than on this panel, which has just been hidden.
                UIKit.OpenPanelAsync<UIModuleSelect>().ToAction().StartGlobal();
            });

            ExamBtn.onClick.AddListener(() =>
            {
                Hide();
                Global.appType = Global.AppType.Exam;
                UIKit.OpenPanelAsync<UIModuleSelect>().ToAction().StartGlobal();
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
            TitleImg = null;
            TechBtn = null;
            ExamBtn = null;
            mData = null;
        }
        
        public UIModeSelectData Data
        { 
            get
            {
                return mData;
            }
        }

		UIModeSelectData mData 
        {
            get
            {
                return mPrivateData ?? (mPrivateData = new UIModeSelectData());
            }

            set
            {
                mUIData = value;
                mPrivateData = value;
            }
        }
	}
}
