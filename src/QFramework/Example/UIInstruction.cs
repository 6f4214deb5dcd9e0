/*
 * Shows a module's instructions as two tabs, training text and an operation image, with each
 * toggle switching its content and label brightness. The confirm button first moves to the
 * operation tab; the next press hides the panel and keeps the state of the do-not-show toggle.
 * That state, together with isRightTop in the open data, lets OnShow hide the panel again at once.
 * Each hide sends a string event named after the class plus Hide.
 */
using System;
using QFramework;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace QFramework.Example
{
	public class UIInstructionData : UIPanelData
	{
       /// <summary>
       /// When true, the do-not-show toggle is hidden and an earlier do-not-show choice is ignored.
       /// </summary>
       public bool isRightTop;
	}
	public class UIInstruction : UIPanel
	{
        public const string Name = "UIInstruction";
        [SerializeField]
        public Toggle Training;
        [SerializeField]
        public Toggle Operation;
        [SerializeField]
        public RectTransform TrainContent;
        [SerializeField]
        public TextMeshProUGUI ContentText;
        [SerializeField]
        public Image OperationContent;
        [SerializeField]
        public Button ConfirmBtn;
        [SerializeField]
        public Toggle NoToggle;
        private UIInstructionData mPrivateData = null;

        /// <summary>
        /// Set from NoToggle on the confirming press and kept across opens, since only that press
        /// changes it.
        /// </summary>
        bool isNo = false;
        /// <summary>
        /// Becomes true after the first confirm and stays true within this class, so every later
        /// confirm hides the panel right away.
        /// </summary>
        bool isOperation = false;
        protected override void OnInit(IUIData uiData = null)
        {
			TypeEventSystem.Global.Register<OnModuleQuit>(arg =>
			{
				Hide();
			}).UnRegisterWhenGameObjectDestroyed(gameObject);
			mData = uiData as UIInstructionData ?? new UIInstructionData();
            // Label alpha is 1 when the toggle is on and 0.5 when off, and the training content is
            // shown only while it is on.
            Training.onValueChanged.AddListener((isOn)=>{
                if(isOn)
                {
                    Training.transform.Find("Label").GetComponent<TextMeshProUGUI>().color = new Color(1f, 1f, 1f, 1f); //白色
                }else{
                    Training.transform.Find("Label").GetComponent<TextMeshProUGUI>().color = new Color(1f, 1f, 1f, 0.5f);//浅灰色
                }
                TrainContent.gameObject.SetActive(isOn);
            });

            Operation.onValueChanged.AddListener((isOn) => {
                if (isOn)
                {
                    Operation.transform.Find("Label").GetComponent<TextMeshProUGUI>().color = new Color(1f, 1f, 1f, 1f); //白色
                }
                else
                {
                    Operation.transform.Find("Label").GetComponent<TextMeshProUGUI>().color = new Color(1f, 1f, 1f, 0.5f);//浅灰色
                }
                OperationContent.gameObject.SetActive(isOn);
            });

            ConfirmBtn.onClick.AddListener(() => {
                if (!isOperation)
                {
                    Operation.isOn = true;
                    isOperation = true;
                }
                else
                {
                    Hide();
                    isNo = NoToggle.isOn;
                }
                
            });
        }

        protected override void OnOpen(IUIData uiData = null)
        {
            mData = uiData as UIInstructionData ?? new UIInstructionData();

            // Fallback text shown when the current module has no description configured.
            if (String.IsNullOrEmpty(Global.Instance.curModule.Descript))
            {
                ContentText.text = "没有Descript相关配置";
            }else{
                ContentText.text = Global.Instance.curModule.Descript;
            }

            // The toggle appears only when isRightTop is false.
            NoToggle.gameObject.SetActive(mData != null && !mData.isRightTop);
        }

        protected override void OnShow()
        {
            // If an earlier confirm set isNo and isRightTop is false, a newly shown panel hides
            // itself at once.
            if (isNo && mData != null && !mData.isRightTop)
            {
                Hide();
            }
        } 
		  
		protected override void OnHide()
		{
            mData = null;
            // For this class the event name is UIInstructionHide.
            StringEventSystem.Global.Send(GetType().Name + "Hide");
        }
        
        protected override void OnClose()
        {

        }
        
        protected override void ClearUIComponents()
        {
            Training = null;
            Operation = null;
            TrainContent = null;
            ContentText = null;
            OperationContent = null;
            ConfirmBtn = null;
            NoToggle = null;
            mData = null;
        }
        
        public UIInstructionData Data
        { 
            get
            {
                return mData;
            }
        }

		UIInstructionData mData 
        {
            get
            {
                return mPrivateData ?? (mPrivateData = new UIInstructionData());
            }

            set
            {
                mUIData = value;
                mPrivateData = value;
            }
        }
    }
}
