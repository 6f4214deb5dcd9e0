/*
 * Shows a message with a row of buttons built from its data. Each open empties BtnContent and
 * clones the BtnItem template once per item, naming the clone and its Label after the item's text,
 * and a click on any clone hides the window. The data passes through mData, which keeps
 * mPrivateData and the base mUIData the same and makes an empty data object when read unset.
 */
using System.Collections.Generic;
using QFramework;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace QFramework.Example
{
	/// <summary>
	/// The message and one button per item; each button's label is the item's text.
	/// </summary>
	public class UITipWindowData : UIPanelData
	{
		public string txt;
		public List<ItemData> btns = new List<ItemData>();

		public class ItemData
		{
			public string txt;
		}
	}

	/// <summary>
	/// Message window; any of its buttons hides it.
	/// </summary>
	public class UITipWindow : UIPanel
	{
		private UITipWindowData mPrivateData = null;

		public const string Name = "UITipWindow";

		[SerializeField]
		public TextMeshProUGUI Label;
		[SerializeField]
		public RectTransform BtnContent;
		[SerializeField]
		public Button BtnItem;

		protected override void OnInit(IUIData uiData = null)
		{
			mData = uiData as UITipWindowData ?? new UITipWindowData();
		}

		protected override void OnOpen(IUIData uiData = null)
		{
			mData = uiData as UITipWindowData ?? new UITipWindowData();
			Label.text = mData.txt;
			// Old buttons go first, or every reopening would add another set.
			BtnContent.RemoveAllChildren();
			foreach (var item in mData.btns)
			{
				var obj = Instantiate(BtnItem.gameObject, BtnContent);
				obj.name = item.txt;
				// Clones are switched on explicitly, so the template's own active state does not
				// carry over to them.
				obj.SetActive(true);
				obj.transform.Find("Label").GetComponent<TextMeshProUGUI>().text = item.txt;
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
			Label = null;
			BtnContent = null;
			BtnItem = null;
			
			mData = null;
		}

		public UITipWindowData Data
		{
			get
			{
				return mData;
			}
		}

		UITipWindowData mData
		{
			get
			{
				return mPrivateData ?? (mPrivateData = new UITipWindowData());
			}
			set
			{
				mUIData = value;
				mPrivateData = value;
			}
		}
	}
}
