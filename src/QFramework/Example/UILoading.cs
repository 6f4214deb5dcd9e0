/*
 * Shows loading progress text driven by an AsyncOperation handed in through SetAsyncOperation. It
 * opens and closes on global events: OnLoadingShow shows it if inactive, while OnLoadingHide and
 * OnModuleQuit hide it. Each frame, Update writes the operation's progress as a whole percentage.
 */
using System;
using QFramework;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace QFramework.Example
{
	public class UILoadingData : UIPanelData
	{
	}
	public class UILoading : UIPanel
	{
        public const string Name = "UILoading";
        [SerializeField]
        public TextMeshProUGUI Progress;
        [SerializeField]
        public TextMeshProUGUI Label;
        private UILoadingData mPrivateData = null;

        AsyncOperation ao;
		protected override void OnInit(IUIData uiData = null)
        {
			mData = uiData as UILoadingData ?? new UILoadingData();
            TypeEventSystem.Global.Register<OnModuleQuit>(arg =>
            {
                Hide();
            }).UnRegisterWhenGameObjectDestroyed(gameObject);
            TypeEventSystem.Global.Register<OnLoadingShow>(arg =>
            {
                // Show is called only when the object is not active, so repeated show events do
                // not run it again.
                if(!gameObject.activeSelf)
                    Show();
            }).UnRegisterWhenGameObjectDestroyed(gameObject);
            TypeEventSystem.Global.Register<OnLoadingHide>(arg =>
            {
                Hide();
            }).UnRegisterWhenGameObjectDestroyed(gameObject);
        }

        public void SetAsyncOperation(AsyncOperation ao)
        {
            // Kept after hiding too, so the next show goes on displaying this operation until
            // another is set.
            this.ao = ao;
        }

		protected override void OnOpen(IUIData uiData = null)
        {
            // Stays blank until the first Update that has an operation set.
            Progress.text = "";
        }

        private void Update()
        {
            if (ao!=null)
            {
                // P0 formats a fraction as a rounded percentage; progress 0.456 shows as 46 with
                // the culture's percent sign.
                Progress.text = ao.progress.ToString("P0");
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
            Progress = null;
            Label = null;
            mData = null;
        }
        
        public UILoadingData Data
        { 
            get
            {
                return mData;
            }
        }

		UILoadingData mData 
        {
            get
            {
                return mPrivateData ?? (mPrivateData = new UILoadingData());
            }

            set
            {
                mUIData = value;
                mPrivateData = value;
            }
        }
    }
}
