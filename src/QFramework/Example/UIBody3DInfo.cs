/*
 * Shows the details of one Body part: its name, English name, description and a breadcrumb of its
 * ancestors, plus toggles that act on the part's scene object and its audio. OnOpen stores the
 * payload and calls Refresh, which looks up the scene object and stores it in obj. Every toggle
 * that touches the model uses that obj, so it acts on whichever part the last Refresh found. Audio
 * loads through a ResLoader that OnInit allocates and OnClose releases. The panel hides itself
 * when a module-quit event arrives.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;
using XMLTool;
using XMLTool.Body3D;

namespace QFramework.Example
{
    /// <summary>
    /// Payload for opening the panel; Refresh reads body without a null check, so callers are
    /// expected to fill it.
    /// </summary>
    public class UIBody3DInfoData : UIPanelData
    {
        public Body body;
    }

    public partial class UIBody3DInfo : UIPanel
    {
        /// <summary>
        /// Scene object of the current body, replaced on every Refresh and used by the Active,
        /// Transparent and TransparentOther handlers.
        /// </summary>
        private GameObject obj;
        /// <summary>
        /// Allocated once in OnInit and shared by every audio load; OnClose returns it to the
        /// cache.
        /// </summary>
        private ResLoader loader;
        protected override void OnInit(IUIData uiData = null)
        {
            // The registration is dropped automatically when the panel's GameObject is destroyed.
            TypeEventSystem.Global.Register<OnModuleQuit>(OnModuleQuitHandler).UnRegisterWhenGameObjectDestroyed(this);
            loader = ResLoader.Allocate();
            // Broadcasts the single or multi choice to other listeners and restyles the label:
            // white text when on, a fixed RGB colour when off.
            Group.onValueChanged.AddListener((isOn) =>
            {
                TextMeshProUGUI groupLabel = Group.transform.Find("Label").GetComponent<TextMeshProUGUI>();
                TypeEventSystem.Global.Send(new OnBody3DGroupTypeChanged { isGroup = isOn });
                if (isOn)
                {
                    groupLabel.color = Color.white;
                    groupLabel.text = "多选";
                }
                else
                {
                    groupLabel.color = new Color(1.0f / 255, 103.0f / 255, 206.0f / 255);
                    groupLabel.text = "单选";
                }
            });
            // Shows or hides the selected part itself and swaps the label text to match the new
            // state.
            Active.onValueChanged.AddListener((isOn) =>
            {
                obj.SetActive(isOn);
                if (isOn)
                {
                    TextMeshProUGUI label = Active.transform.Find("Label").GetComponent<TextMeshProUGUI>();
                    label.text = "隐藏";
                }
                else
                {
                    TextMeshProUGUI label = Active.transform.Find("Label").GetComponent<TextMeshProUGUI>();
                    label.text = "显示";
                }
            });
            // Switches the part's material surface type with the toggle state, so the part needs a
            // MeshRenderer.
            Transparent.onValueChanged.AddListener((isOn) =>
            {
                if (isOn)
                {
                    TextMeshProUGUI label = Transparent.transform.Find("Label").GetComponent<TextMeshProUGUI>();
                    label.text = "实体";
                }
                else
                {
                    TextMeshProUGUI label = Transparent.transform.Find("Label").GetComponent<TextMeshProUGUI>();
                    label.text = "透明";
                }
                MeshRenderer rd = obj.GetComponent<MeshRenderer>();
                Utility.SetSurfaceType(rd.material, isOn);
                
            });
            // The controller receives the inverse of the toggle: on sends false, off sends true.
            Single.onValueChanged.AddListener((isOn) =>
            {
                Body3DController.Instance.Active(!isOn);
            });
            // Transparency of the other parts goes through the controller, which is given the
            // selected part along with the state.
            TransparentOther.onValueChanged.AddListener((isOn) =>
            {
                if (isOn)
                {
                    TextMeshProUGUI label = TransparentOther.transform.Find("Label").GetComponent<TextMeshProUGUI>();
                    label.text = "实体其他";
                }
                else
                {
                    TextMeshProUGUI label = TransparentOther.transform.Find("Label").GetComponent<TextMeshProUGUI>();
                    label.text = "透明其他";
                }
                Body3DController.Instance.Transparent(obj, isOn, true);
            });
            ShowTip.onValueChanged.AddListener((isOn) =>
            {
                Center.gameObject.SetActive(isOn);
            });
            // When on, loads the body's clip from Global.audioPath and plays it as voice. When
            // playback completes the toggle is reset, which re-enters this handler with false and
            // calls StopVoice. An empty audio name loads nothing, and the toggle stays on.
            AudioBtn.onValueChanged.AddListener((isOn) =>
            {
                if (isOn)
                {
                    var audioName = mData.body.Audio;
                    if (!string.IsNullOrEmpty(audioName))
                    {
                        var path = Global.audioPath + audioName;
                        loader.Add2Load(path.ToLocalAudioResName(), (success, res) =>
                        {
                            if (success)
                            {
                                AudioKit.PlayVoice(res.Asset.As<AudioClip>(), false, null, () =>
                                {
                                    AudioBtn.isOn = false;
                                }, 1.0f);
                            }
                        });
                        // Starts the queued load; the callback above runs when it finishes.
                        loader.LoadAsync(null);
                    }
                }
                else
                {
                    AudioKit.StopVoice();
                }
            });
            AudioSpeed.onValueChanged.AddListener((isOn) =>
            {
            });
            // Caps growth at 32: at 31 the size steps to 32, and at 32 the check fails.
            FontAdd.onClick.AddListener(() =>
            {
                if (Des.fontSize <= 31)
                {
                    Des.fontSize = Des.fontSize + 1;
                }
            });
            // Keeps the size at least 1: from 2 it drops to 1 and stops there.
            FontSub.onClick.AddListener(() =>
            {
                if (Des.fontSize > 1)
                {
                    Des.fontSize = Des.fontSize - 1;
                }
            });
        }

        /// <summary>
        /// Hides rather than closes, so the loader stays allocated.
        /// </summary>
        void OnModuleQuitHandler(OnModuleQuit quit)
        {
            Hide();
        }

        /// <summary>
        /// Old entries are cleared first so that repeated refreshes don't stack breadcrumbs.
        /// </summary>
        public void RefreshTipPath()
        {
            ListContent.RemoveAllChildren();
            ListItemFactory(mData.body);
        }
        public void Refresh()
        {
            PartName.text = mData.body.Name;
            EnglishName.text = mData.body.EnglishName;
            // The model toggles act on this object, so it has to be found before any of them is
            // used.
            obj = Utility.FindObj(mData.body.Path);
            Des.text = mData.body.Tip;

            RefreshTipPath();
        }

        /// <summary>
        /// Recurses from the body up to the root and moves each new item to the front, so ancestors
        /// come first. For C under B under A, the items are made in the order C, B, A and read A/
        /// B/ C/.
        /// </summary>
        public void ListItemFactory(Body body)
        {
            GameObject item = GameObject.Instantiate(ListItem.gameObject, ListContent);
            item.transform.Find("Label").GetComponent<TextMeshProUGUI>().text = body.Name + "/";
            item.transform.SetAsFirstSibling();
            if (body.parent != null)
            {
                ListItemFactory(body.parent);
            }
        }

        /// <summary>
        /// Replaces the payload on every open and redraws, so reopening with another body retargets
        /// the panel.
        /// </summary>
        protected override void OnOpen(IUIData uiData = null)
        {
            mData = uiData as UIBody3DInfoData ?? new UIBody3DInfoData();
            Refresh();
        }
        protected override void OnShow()
        {

        }
        protected override void OnHide()
        {

        }
        /// <summary>
        /// Returns the loader taken in OnInit.
        /// </summary>
        protected override void OnClose()
        {
            loader.Recycle2Cache();
        }

        
    }
}
