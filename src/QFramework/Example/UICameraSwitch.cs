/*
 * Moves the main camera between two preset poses, near and normal, with DOTween moves and
 * rotations. Each toggle starts its preset when turned on and shows its Bg/Line child only while
 * on. OnOpen hides any toggle whose preset position is default, then picks the starting preset
 * from mData.isOn or from the toggles' current states. Pressing W, A, S or D turns both toggles
 * off and stops any running tween, which leaves the camera to free movement.
 */
using System.Collections.Generic;
using DG.Tweening;
using QFramework;
using UnityEngine;
using UnityEngine.UI;

namespace QFramework.Example
{
	public class UICameraSwitchData : UIPanelData
	{
		public string nearDevice;
        public string normalDevice;
        public Vector3 nearPos;
		public Vector3 nearRot;
		public Vector3 normalPos;
		public Vector3 normalRot;
		public float nearTime;
		public float normalTime;
        public string isOn;
	}

	public class UICameraSwitch : UIPanel
	{
		private UICameraSwitchData mPrivateData = null;

		public const string Name = "UICameraSwitch";

		[SerializeField]
		public Toggle Near;
		[SerializeField]
		public Toggle Far;

		/// <summary>
		/// Held per panel instance, so the free-move tip appears at most once while this panel
		/// object exists.
		/// </summary>
		private bool firstFreeMove = true;

        protected override void OnInit(IUIData uiData = null)
		{
			mData = uiData as UICameraSwitchData ?? new UICameraSwitchData();
            TypeEventSystem.Global.Register<OnModuleQuit>(arg =>
            {
                Hide();
            }).UnRegisterWhenGameObjectDestroyed(gameObject);
			Near.onValueChanged.AddListener((isOn) =>
			{
				if (isOn)
				{
					SetNear();
                }
				Near.transform.Find("Bg/Line").gameObject.SetActive(isOn);
			});
			Far.onValueChanged.AddListener((isOn) =>
			{
				if (isOn)
				{
                    SetNormal();
				}
                Far.transform.Find("Bg/Line").gameObject.SetActive(isOn);
            });
		}
        public void SetNear()
		{
			// A preset's tweens replace those of the one before.
			Camera.main.transform.DOKill();
			Camera.main.transform.DOMove(mData.nearPos,mData.nearTime);
			Camera.main.transform.DORotate(mData.nearRot, mData.nearTime, RotateMode.Fast);
        }
		public void SetNormal()
		{
			Camera.main.transform.DOKill();
			Camera.main.transform.DOMove(mData.normalPos, mData.normalTime);
			Camera.main.transform.DORotate(mData.normalRot, mData.normalTime, RotateMode.Fast);
		}
        protected override void OnOpen(IUIData uiData = null)
		{
			mData = uiData as UICameraSwitchData ?? new UICameraSwitchData();
			// A preset position of exactly Vector3.zero counts as unset, and its toggle is hidden.
			Near.gameObject.SetActive(mData.nearPos != default);
			Far.gameObject.SetActive(mData.normalPos != default);
			if(string.IsNullOrEmpty(mData.isOn))
			{
                // If both toggles are on, SetNormal runs last and its DOKill cancels the near
                // tweens, so normal wins.
                if (Near.isOn&&Near.gameObject.activeSelf)
                {
                    SetNear();
                }
                if (Far.isOn && Far.gameObject.activeSelf)
                {
                    SetNormal();
                }
            }
			else
			{
				switch (mData.isOn)
				{
					case "near":
                        // Setting a Toggle to the value it already has raises no onValueChanged,
                        // so a toggle that is already on calls its preset directly. An isOn string
                        // other than "near" or "normal" does nothing.
                        if (Near.isOn)
                        {
                            SetNear();
                        }
						else
						{
							Near.isOn = true;
						}
                        break;
					case "normal":
                        if (Far.isOn)
                        {
                            SetNormal();
                        }
                        else
                        {
                            Far.isOn = true;
                        }
                        break;
				}
			}
        }
        void Update()
        {
            // GetKeyDown is true only on the frame a key goes down, and the check runs only while
            // a preset is active, so holding a key acts once.
            if (Near.isOn || Far.isOn)
            {
                if (Input.GetKeyDown(KeyCode.W) || Input.GetKeyDown(KeyCode.A) || Input.GetKeyDown(KeyCode.S) || Input.GetKeyDown(KeyCode.D))
                {
                    // Turning the toggles off fires their listeners with false, which only hides
                    // the lines and starts no tween.
                    Near.isOn = false;
                    Far.isOn = false;
					// Free movement takes over from a preset tween still running.
					Camera.main.transform.DOKill();
					if(firstFreeMove)
					{
                        UIKit.OpenPanelAsync<UITipWindow>(UILevel.PopUI, new UITipWindowData() { txt= "已切换至自由移动视角，点右下角按钮可回到预制视角。", btns=new List<UITipWindowData.ItemData>() { new UITipWindowData.ItemData() { txt="确定" } } }).ToAction().StartGlobal();
                        firstFreeMove = false;
					}
                }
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
			Near = null;
			Far = null;
			
			mData = null;
		}

		public UICameraSwitchData Data
		{
			get
			{
				return mData;
			}
		}

		/// <summary>
		/// The getter fills in a default on first read, and the setter also writes the base
		/// mUIData.
		/// </summary>
		UICameraSwitchData mData
		{
			get
			{
				return mPrivateData ?? (mPrivateData = new UICameraSwitchData());
			}
			set
			{
				mUIData = value;
				mPrivateData = value;
			}
		}
	}
}
