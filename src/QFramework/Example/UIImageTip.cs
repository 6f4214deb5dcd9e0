/*
 * Shows a remote image in a popup, with a spinner until it arrives. Each open hides the image,
 * places it at the requested anchored position, turns dragging on or off and starts an async load
 * through a fresh loader. The load callback sets the sprite, sizes it and swaps the spinner for
 * the image. The close button hides the panel, and closing recycles the loader.
 */
using DG.Tweening;
using QFramework;
using UnityEngine;
using UnityEngine.UI;

namespace QFramework.Example
{
	public class UIImageTipData : UIPanelData
	{
        public Vector2 size;
        public string imgPath;
        public Vector2 position;
        /// <summary>
        /// Defaults to true, so an image can be dragged unless the data turns dragging off.
        /// </summary>
        public bool isDrag = true;
	}
	public class UIImageTip : UIPanel
	{
        private DOTweenAnimation loadingAnim;
        private ResLoader loader;
        public const string Name = "UIImageTip";
        [SerializeField]
        public Image Bg;
        [SerializeField]
        public Image Img;
        [SerializeField]
        public Button CloseBtn;
        [SerializeField] public Image Loading;
        private UIImageTipData mPrivateData = null;
        protected override void OnInit(IUIData uiData = null)
        {
            loadingAnim = Loading.GetComponent<DOTweenAnimation>();
            CloseBtn.onClick.AddListener(() => {
                Hide();
            });
        }

        protected override void OnOpen(IUIData uiData = null)
        {
            mData = uiData as UIImageTipData ?? new UIImageTipData();

            Loading.gameObject.SetActive(true);
            loadingAnim.DOPlay();
            // Kept hidden until the load callback succeeds, so the previous open's sprite is not
            // seen in the meantime.
            Img.gameObject.SetActive(false);
            Img.GetComponent<RectTransform>().anchoredPosition =Vector2.zero;
            // The previous open's loader is let go first, with a load it has not finished.
            loader?.Recycle2Cache();
            loader = ResLoader.Allocate();
            var path = Global.imagePath + mData.imgPath;
            loader.Add2Load(NetImageResUtil.ToNetImageResName(path), (success, res) =>
            {
                // On failure nothing changes, so the spinner keeps running and the image stays
                // hidden.
                if (success)
                {
                    Img.sprite = Utility.GetSprite(res.Asset as Texture2D);

                    // A zero size, the default, means the sprite's own pixel size is used. Any
                    // other size, such as 400 by 300, becomes the rect's size.
                    if(mData.size==default(Vector2))
                    {
                        Img.SetNativeSize();
                    }   
                    else
                    {
                        Img.GetComponent<RectTransform>().sizeDelta = mData.size;
                    }
                    Img.gameObject.SetActive(true);
                    loadingAnim.DOPause();
                    Loading.gameObject.SetActive(false);
                }
    
            },true);


            
            // Dragging and position are set right away, before the load finishes; only the sprite
            // and its size wait for the callback.
            Img.GetComponent<UIDragItem>().enabled = mData.isDrag;
            Img.GetComponent<RectTransform>().anchoredPosition = mData.position;
            loader.LoadAsync();

        }



        protected override void OnShow()
        {
        } 

        protected override void OnHide()
        {
        }

        protected override void OnClose()
        {
            loader?.Recycle2Cache();
        }
        
        protected override void ClearUIComponents()
        {
            Bg = null;
            Img = null;
            CloseBtn = null;
            Loading  = null;
            mData = null;
        }
        
        public UIImageTipData Data
        { 
            get
            {
                return mData;
            }
        }

		UIImageTipData mData 
        {
            get
            {
                return mPrivateData ?? (mPrivateData = new UIImageTipData());
            }

            set
            {
                mUIData = value;
                mPrivateData = value;
            }
        }
    }
}
