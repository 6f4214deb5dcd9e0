using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace QFramework.Example
{
    public partial class UIBody3DMenuTree
    {
        public const string Name = "UIBody3DMenuTree";

        [SerializeField]
        public RectTransform RootContent;
        [SerializeField]
        public TMP_InputField Input;
        [SerializeField]
        public Button Close;
        [SerializeField]
        public RectTransform Content;
        [SerializeField]
        public RectTransform SearchContent;
        [SerializeField]
        public RectTransform Item;
        [SerializeField]
        public RectTransform SearchItem;

        private UIBody3DMenuTreeData mPrivateData = null;

        protected override void ClearUIComponents()
        {
            RootContent = null;
            Input = null;
            Close = null;
            Content = null;
            SearchContent = null;
            Item = null;
            SearchItem = null;

            mData = null;
        }

        public UIBody3DMenuTreeData Data
        {
            get
            {
                return mData;
            }
        }

        private UIBody3DMenuTreeData mData
        {
            get
            {
                return mPrivateData ?? (mPrivateData = new UIBody3DMenuTreeData());
            }
            set
            {
                mUIData = value;
                mPrivateData = value;
            }
        }
    }
}
