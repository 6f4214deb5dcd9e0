/*
 * Builds a form from UIInputData, with one labelled text field for each input and one button for
 * each button entry, rebuilt from the templates on every open. When editing ends, each field
 * writes its parsed number into VarController under the input's variable name. A button either
 * hides the panel and sends its click event, or checks all stored values against their answers.
 * That check adds a right or wrong score and, on a wrong answer, opens a result tip until the
 * allowed wrong count is used up. Hiding the panel sends the data's finished event.
 */
using System.Collections.Generic;
using QFramework;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static QFramework.Example.UIInputData;

namespace QFramework.Example
{
	public class UIInputData : UIPanelData
	{
		public string title;
		public string finishedEvent;
		/// <summary>
		/// Each entry names a field, the variable it stores into, and the expected answer text that
		/// Check compares against.
		/// </summary>
		public List<InputData> inputs = new List<InputData>();
		public List<BtnData> btns = new List<BtnData>();
		public class InputData
		{
			public string name;
			public string var;
			public string answer;
		}
		public class BtnData
		{
			public string name;
			public string clickEvent;
			public bool checkAnswer;
			public string wrongLabel;
			public string wrongEvent;
			/// <summary>
			/// How many wrong-answer tips the button gives before a further wrong answer hides the
			/// panel instead.
			/// </summary>
			public int wrongCount;
			public string scoreStepName;
			public float rightScore;
			public float wrongScore;
			/// <summary>
			/// Copied to the result tip's auto-hide time; -1 is the default.
			/// </summary>
			public float autoHide = -1;
		}

	}
	public class UIInput : UIPanel
	{
        /// <summary>
        /// Wrong answers counted since this open, shared by all buttons.
        /// </summary>
        int curCount = 0;

        public const string Name = "UIInput";
        [SerializeField]
        public TextMeshProUGUI Title;
        [SerializeField]
        public RectTransform InputContent;
        [SerializeField]
        public RectTransform BtnContent;
        [SerializeField]
        public RectTransform InputItem;
        [SerializeField]
        public Button BtnItem;
        private UIInputData mPrivateData = null;
		protected override void OnInit(IUIData uiData = null)
		{
        }

		protected override void OnOpen(IUIData uiData = null)
		{
            mData = uiData as UIInputData ?? new UIInputData();
            curCount = 0;
            Title.text = mData.title;
            // Old rows are cleared before new ones are added, so reopening does not stack the
            // previous open's fields.
            InputContent.RemoveAllChildren();
            //Input初始化
            foreach (var variable in mData.inputs)
            {
                var item = GameObject.Instantiate(InputItem.gameObject, InputContent);
                item.transform.Find("Name").GetComponent<TextMeshProUGUI>().text = variable.name;
                item.transform.Find("Input").GetComponent<TMP_InputField>().onEndEdit.AddListener(value =>
                {

                    float temp = 0;
                    // Text that does not parse leaves temp at 0, so a blank or non-numeric entry
                    // stores 0.
                    float.TryParse(value, out temp);
                    VarController.Instance.Set(variable.var, temp);
                });
                
               
            }

            BtnContent.RemoveAllChildren();

            //按钮初始化
            foreach (var btn in mData.btns)
            {
                var item = GameObject.Instantiate(BtnItem.gameObject, BtnContent);
                item.transform.Find("Label").GetComponent<TextMeshProUGUI>().text = btn.name;
                item.name = btn.name;
                item.GetComponent<Button>().onClick.AddListener(() => {
                    if (btn.checkAnswer)
                    {
                        if (Check())
                        {
                            if (!string.IsNullOrEmpty(btn.scoreStepName))
                            {
                                ScoreController.Instance.Add(btn.scoreStepName, btn.rightScore);
                            }
                            Hide();
                        }
                        else
                        {
                            // With wrongCount 2, the first and second wrong answers each add the
                            // wrong score, raise curCount and show a tip. The third finds curCount
                            // at 2 and hides the panel with no score and no tip. A wrongCount of 0
                            // hides the panel on the first wrong answer.
                            if (curCount >= btn.wrongCount)
                            {
                                Hide();
                                return;
                            }
                            if (!string.IsNullOrEmpty(btn.scoreStepName))
                            {
                                ScoreController.Instance.Add(btn.scoreStepName, btn.wrongScore);
                            }
                            curCount++;
                            UIResultTipData data = new UIResultTipData();
                            data.label = btn.wrongLabel;
                            data.isRight = false;
                            // When called, sends the button's wrong event if one is set.
                            data.callback = () =>
                            {
                                if (!string.IsNullOrEmpty(btn.wrongEvent))
                                {
                                    StringEventSystem.Global.Send(btn.wrongEvent);
                                }
                            };
                            data.autoHideTime = btn.autoHide;
                            UIKit.OpenPanelAsync<UIResultTip>(UILevel.PopUI, data).ToAction().Start(this);
                        }
                    }
                    else
                    {
                        Hide();
                        if (!string.IsNullOrEmpty(btn.clickEvent))
                        {
                            StringEventSystem.Global.Send(btn.clickEvent);
                        }
                    }
                });
               
            }

        }


        /// <summary>
        /// 答案检测
        /// </summary>
        public bool Check()
        {
            foreach (var variable in mData.inputs)
            {
                // The check is textual: the stored value's ToString must equal the answer exactly,
                // and the first mismatch fails it. With no inputs the check passes.
                if (VarController.Instance.Get(variable.var).ToString() != variable.answer)
                {
                    return false; 
                }
            }

            return true;
        }

		protected override void OnShow()
		{
		} 
		 
		protected override void OnHide()
		{
            // Sent on every hide, whichever button caused it. Afterwards the data is dropped, so
            // Data yields a new empty object.
            if (!string.IsNullOrEmpty(mData.finishedEvent))
            {
                StringEventSystem.Global.Send(mData.finishedEvent);
            }
            mData = null;
        }

        protected override void OnClose()
        {

        }
        
        protected override void ClearUIComponents()
        {
            Title = null;
            InputContent = null;
            BtnContent   = null;
            InputItem    = null;
            BtnItem      = null;
            mData        = null;
        }
        
        public UIInputData Data
        { 
            get
            {
                return mData;
            }
        }

		UIInputData mData 
        {
            get
            {
                return mPrivateData ?? (mPrivateData = new UIInputData());
            }

            set
            {
                mUIData = value;
                mPrivateData = value;
            }
        }
    }
}
