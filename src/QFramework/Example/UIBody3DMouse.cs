/*
 * Shows the name of the 3D body part under a screen marker and lets a button toggle that part.
 * Each frame Update casts a ray from the main camera through Point, and OnEnterBody and OnExitBody
 * show or hide the name label and hover highlight as the hit object changes. SelectBtn acts on
 * whatever currentHitObject holds at click time. Dragging Content locks Show3DCamera movement from
 * begin to end of drag, and a module quit hides the panel.
 */
using QFramework;
using UnityEngine;
using UnityEngine.UI;
using TMPro;


namespace QFramework.Example
{
	public class UIBody3DMouse : UIPanel
	{
		private UIBody3DMouseData mPrivateData = null;

		public const string Name = "UIBody3DMouse";

		[SerializeField]
		public Image Content;
		[SerializeField]
		public RectTransform Point;
		[SerializeField]
		public TextMeshProUGUI BodyName;
		[SerializeField]
		public Button SelectBtn;

		protected override void OnInit(IUIData uiData = null)
		{
			TypeEventSystem.Global.Register<OnModuleQuit>(OnModuleQuitHandler).UnRegisterWhenGameObjectDestroyed(this);

			mData = uiData as UIBody3DMouseData ?? new UIBody3DMouseData();
			dragItem = Content.GetComponent<UIDragItem>();
			// Raises objToggle's OnValueChanged with the opposite of its isOn; this line does not
			// assign isOn. Nothing happens when nothing is under Point or the hit collider's own
			// object has no Body3DObjItem.
			SelectBtn.onClick.AddListener(() =>
			{
				//判断射线碰撞对象不为空
				if (currentHitObject != null)
				{
					Body3DObjItem body3DObjItem = currentHitObject.GetComponent<Body3DObjItem>();
					if (body3DObjItem != null)
					{
						body3DObjItem.objToggle.OnValueChanged.Invoke(!body3DObjItem.objToggle.isOn);
					}
				}
			});
		}
		private void OnModuleQuitHandler(OnModuleQuit quit)
		{
			Hide();
		}
		private void OnEndDrag()
		{
			Show3DCamera.instance.lockMove = false;
		}
		private void OnBeginDrag()
		{
			Show3DCamera.instance.lockMove = true;
		}
		private UIDragItem dragItem;

		protected override void OnOpen(IUIData uiData = null)
		{
			// Listeners are added on each open and removed in OnHide, so one pair is attached per
			// open. If Content has no UIDragItem, dragItem is null and dragging never locks the
			// camera.
			dragItem?.OnBeginDragEvent.AddListener(OnBeginDrag);
			dragItem?.OnEndDragEvent.AddListener(OnEndDrag);
		}

		private GameObject currentHitObject;
		private bool isObjectHit;
		void Update()
		{
			if (Point != null && Camera.main != null)
			{
				// Point's world position is used directly as the screen position.
				Vector2 screenPosition = new Vector2(Point.position.x, Point.position.y);

				RaycastHit hit;
				if (Physics.Raycast(Camera.main.ScreenPointToRay(screenPosition), out hit))
				{
					GameObject hitObject = hit.collider.gameObject;

					// Four cases: a first hit enters; a different object exits the old one and
					// then enters the new one; the same object does nothing, so the label is set
					// once per entry; a miss after a hit exits and clears.
					if (!isObjectHit)
					{
						currentHitObject = hitObject;
						isObjectHit = true;
						OnEnterBody(currentHitObject);
					}
					else
					{
						if (currentHitObject != hitObject)
						{
							OnExitBody(currentHitObject);
							currentHitObject = hitObject;
							OnEnterBody(currentHitObject);
						}
					}

				}
				else
				{
					if (isObjectHit)
					{
						OnExitBody(currentHitObject);
						currentHitObject = null;
						isObjectHit = false;
					}
				}
			}


		}

		/// <summary>
		/// 当body对象碰撞到射线的时候
		/// </summary>
		/// <param name="obj"></param>
		private void OnEnterBody(GameObject obj)
		{

			//obj指代的是碰撞到的物体
			if (obj != null)
			{
				//获取开关组件
				Body3DObjItem body3DObjItem = currentHitObject.GetComponent<Body3DObjItem>();
				if (body3DObjItem != null)
				{
					//将当前选中的部位显示标题
					BodyName.text = body3DObjItem.body.Name;
					BodyName.gameObject.SetActive(true);
					//当前悬停部位的高亮显示
					var colorToggle = currentHitObject.GetComponent<ObjectColorToggle>();
					if (colorToggle != null)
					{
						colorToggle.OnHover(true);
					}
				}
			}
		}

		private void OnExitBody(GameObject obj)
		{
			BodyName.gameObject.SetActive(false);
			// Reads currentHitObject rather than obj, so every caller runs it before reassigning
			// that field.
			if (currentHitObject != null)
			{
				var colorToggle = currentHitObject.GetComponent<ObjectColorToggle>();
				if (colorToggle != null)
				{
					colorToggle.OnHover(false);
				}
			}
		}

		protected override void OnShow()
		{
		}

		protected override void OnHide()
		{
			// Update stops with the panel, so the part under Point lets go of its name and hover now.
			if (isObjectHit) OnExitBody(currentHitObject);
			currentHitObject = null;
			isObjectHit = false;
			dragItem?.OnBeginDragEvent.RemoveListener(OnBeginDrag);
			dragItem?.OnEndDragEvent.RemoveListener(OnEndDrag);
		}

		protected override void OnClose()
		{

		}


		protected override void ClearUIComponents()
		{
			Content = null;
			Point = null;
			BodyName = null;
			SelectBtn = null;
			
			mData = null;
		}

		public UIBody3DMouseData Data
		{
			get
			{
				return mData;
			}
		}

		/// <summary>
		/// The getter builds a default on first read, so the null from ClearUIComponents yields a
		/// fresh object later. The setter also writes the base mUIData.
		/// </summary>
		UIBody3DMouseData mData
		{
			get
			{
				return mPrivateData ?? (mPrivateData = new UIBody3DMouseData());
			}
			set
			{
				mUIData = value;
				mPrivateData = value;
			}
		}
	}
}
