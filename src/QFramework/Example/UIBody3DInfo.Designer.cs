using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace QFramework.Example
{
    public partial class UIBody3DInfo
    {
        public const string Name = "UIBody3DInfo";

        [SerializeField]
        public RectTransform Content;
        [SerializeField]
        public TextMeshProUGUI PartName;
        [SerializeField]
        public Toggle AudioBtn;
        [SerializeField]
        public Toggle AudioSpeed;
        [SerializeField]
        public TextMeshProUGUI EnglishName;
        [SerializeField]
        public Toggle ShowTip;
        [SerializeField]
        public RectTransform Center;
        [SerializeField]
        public RectTransform ListContent;
        [SerializeField]
        public TextMeshProUGUI Des;
        [SerializeField]
        public Button FontAdd;
        [SerializeField]
        public Button FontSub;
        [SerializeField]
        public Button BackBtn;
        [SerializeField]
        public Toggle Active;
        [SerializeField]
        public Toggle Transparent;
        [SerializeField]
        public Toggle Single;
        [SerializeField]
        public Toggle TransparentOther;
        [SerializeField]
        public Image ListItem;
        [SerializeField]
        public Toggle Group;

        private UIBody3DInfoData mPrivateData = null;

        protected override void ClearUIComponents()
        {
            Content = null;
            PartName = null;
            AudioBtn = null;
            AudioSpeed = null;
            EnglishName = null;
            ShowTip = null;
            Center = null;
            ListContent = null;
            Des = null;
            FontAdd = null;
            FontSub = null;
            BackBtn = null;
            Active = null;
            Transparent = null;
            Single = null;
            TransparentOther = null;
            ListItem = null;
            Group = null;

            mData = null;
        }

        public UIBody3DInfoData Data
        {
            get
            {
                return mData;
            }
        }

        private UIBody3DInfoData mData
        {
            get
            {
                return mPrivateData ?? (mPrivateData = new UIBody3DInfoData());
            }
            set
            {
                mUIData = value;
                mPrivateData = value;
            }
        }
    }
}
