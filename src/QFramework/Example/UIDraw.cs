/*
 * Runs a screen drawing toolbar over ScreenShotPainter. OnInit wires every tool toggle, color
 * toggle, slider and button to painter calls. OnOpen locks Show3DCamera, enables DrawController,
 * hands the painter its images, and pushes the current color, alpha and size. OnHide reverses the
 * lock, the controller and the screenshot event registrations. Icon previews the brush: its color
 * carries the paint color and alpha, and its scale follows the brush size.
 */
using System;
using DG.Tweening;
using QFramework;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace QFramework.Example
{
	public class UIDrawData : UIPanelData
	{
	}

	public class UIDraw : UIPanel
	{
		private UIDrawData mPrivateData = null;

		public const string Name = "UIDraw";

		[SerializeField]
		public Button mask;
		[SerializeField]
		public RawImage captureBGImg;
		[SerializeField]
		public RawImage RawImg;
		[SerializeField]
		public RectTransform Content;
		[SerializeField]
		public Toggle Pen;
		[SerializeField]
		public Toggle Eraser;
		[SerializeField]
		public Toggle Line;
		[SerializeField]
		public Toggle Rect;
		[SerializeField]
		public Toggle Circle;
		[SerializeField]
		public Toggle Arrow;
		[SerializeField]
		public Button ColorAreaBtn;
		[SerializeField]
		public ToggleGroup Colors;
		[SerializeField]
		public Toggle Black;
		[SerializeField]
		public Toggle Red;
		[SerializeField]
		public Toggle Green;
		[SerializeField]
		public Toggle Blue;
		[SerializeField]
		public Toggle Yellow;
		[SerializeField]
		public Toggle Cyan;
		[SerializeField]
		public Toggle Purple;
		[SerializeField]
		public Toggle White;
		[SerializeField]
		public Image More;
		[SerializeField]
		public TextMeshProUGUI Penvalue;
		[SerializeField]
		public Slider PenSizeSlider;
		[SerializeField]
		public Image PenHandle;
		[SerializeField]
		public TextMeshProUGUI AlphaValue;
		[SerializeField]
		public Slider AlphaSlider;
		[SerializeField]
		public Image AlphaHandle;
		[SerializeField]
		public Image Icon;
		[SerializeField]
		public Button ClearBtn;
		[SerializeField]
		public Button BackBtn;
		[SerializeField]
		public Toggle HideBtn;
		[SerializeField]
		public Button CloseBtn;
		[SerializeField]
		public Image CirCleImg;
		[SerializeField]
		public Image RectImg;
		[SerializeField]
		public Image ColorArea;
		[SerializeField]
		public Image colorPicker;

		protected override void OnInit(IUIData uiData = null)
		{
			mData = uiData as UIDrawData ?? new UIDrawData();
			CloseBtn.onClick.AddListener(() =>
			{
				// The close event is sent before Hide, while the painter and the camera lock are
				// still in their drawing state.
				StringEventSystem.Global.Send("OnUIDrawClose");
				Hide();
			});
			PenSizeSlider.onValueChanged.AddListener(value =>
			{
				RefreshPenSize();
			});
			AlphaSlider.onValueChanged.AddListener(value =>
			{
				RefreshAlphaSet();
			});
			HideBtn.onValueChanged.AddListener(isOn =>
			{
				// Turning it on restarts the Content DOTweenAnimation from its start, and turning
				// it off plays the animation backwards. The label swaps between its two captions
				// to match.
				if(isOn)
				{
					Content.GetComponent<DOTweenAnimation>().DORestart();
                    HideBtn.transform.Find("Label").GetComponent<TextMeshProUGUI>().text = "显示";
                }
				else
				{
					Content.GetComponent<DOTweenAnimation>().DOPlayBackwards();
					HideBtn.transform.Find("Label").GetComponent<TextMeshProUGUI>().text = "隐藏";
				}
			});
			// Each Toggle under Colors takes its color from its child "Color" Image. Only the
			// turn-on event acts, so the toggle being switched off pushes nothing.
			Toggle[] toggles = Colors.GetComponentsInChildren<Toggle>();

			foreach (Toggle toggle in toggles)
			{
				toggle.onValueChanged.AddListener
				(
					isOn =>
					{
						if (isOn==true)
						{
							ChangeColor(toggle.transform.Find("Color").GetComponent<Image>().color);
						}
					}
				);
            }
			BackBtn.onClick.AddListener(() =>
			{
				ScreenShotPainter.instance.Undo();
            });
			ClearBtn.onClick.AddListener(() =>
			{
				ScreenShotPainter.instance.Clear();
            });
			// RefreshPenSize reads Eraser.isOn to choose between eraser and brush size, so it
			// reruns whenever pen or eraser turns on. Line, Rect and Circle only switch the
			// painter status.
			Pen.onValueChanged.AddListener(isOn =>
			{
                if (isOn == true)
                {
                    ScreenShotPainter.instance.SetStatus(ScreenShotPainter.Status.Pen);
					RefreshPenSize();
                }
            });
            Eraser.onValueChanged.AddListener(isOn =>
            {
                if (isOn == true)
                {
                    ScreenShotPainter.instance.SetStatus(ScreenShotPainter.Status.Eraser);
                    RefreshPenSize();
                }
            });
            Line.onValueChanged.AddListener(isOn =>
            {
                if (isOn == true)
                {
                    ScreenShotPainter.instance.SetStatus(ScreenShotPainter.Status.Line);
                }
            });
            Rect.onValueChanged.AddListener(isOn =>
            {
                if (isOn == true)
                {
                    ScreenShotPainter.instance.SetStatus(ScreenShotPainter.Status.Rect);
                }
            });
            Circle.onValueChanged.AddListener(isOn =>
            {
                if (isOn == true)
                {
                    ScreenShotPainter.instance.SetStatus(ScreenShotPainter.Status.Circle);
                }
            });
            ColorAreaBtn.onClick.AddListener(() =>
			{
				ColorArea.gameObject.SetActive(true);
			});
			// OnSelected is assigned with =, so this replaces any earlier handler instead of
			// adding to it.
			colorPicker.GetComponent<ColorPicker>().OnSelected = (color) =>
			{
				ChangeColor(color);
			};
			// The mask closes the color area that ColorAreaBtn opens.
			mask.onClick.AddListener(() => 
			{
				ColorArea.gameObject.SetActive(false);

			});
		}
		public void ChangeColor(Color color)
		{
			// Keeps Icon's current alpha, so a new color doesn't reset opacity. For example,
			// picking (1,0,0,1) with alpha 0.5 gives (1,0,0,0.5), and that color is sent to the
			// painter.
			Icon.color = new Color(color.r, color.g, color.b, Icon.color.a);
			ScreenShotPainter.instance.SetPaintColor(Icon.color);
		}
		public void RefreshPenSize()
		{
			// Slider position as a fraction, from 0 to 1; a higher fraction gives a smaller
			// brushSize, since it is added with a factor of 1 - percent.
			float percent = PenSizeSlider.value / PenSizeSlider.maxValue;
			// The eraser branch runs whenever Eraser is on. The percent above divides by maxValue,
			// so maxValue must be nonzero.
			if (Eraser.isOn == true)
			{
				float brushSize = (PaintingParams.EraserSizeMaxValue + (1 - percent) * PaintingParams.EraserSizeFactor);
				// brushWidth is brushSize scaled by the aspect ratio; for example, at 1920x1080
				// and brushSize 20 it is 1080/1920*20 = 11.25.
				float brushWidth = Screen.height / (float)Screen.width * brushSize;
				ScreenShotPainter.instance.SetEraserSize(brushSize, brushWidth);
                // With Screen.width 1920 and brushSize 20, widthLevel is 96, so an Icon rect 96
                // units wide keeps scale 1 and a larger brushSize shrinks it.
                float widthLevel = Screen.width / brushSize;
				float heightLevel = Screen.width / brushSize;
                Icon.transform.localScale = new Vector3(widthLevel / Icon.rectTransform.rect.width, heightLevel / Icon.rectTransform.rect.height, 1f);
            }
			else
			{
				float brushSize = (PaintingParams.BrushSizeMaxValue + (1 - percent) * PaintingParams.BrushSizeFactor);
				float brushWidth = Screen.height / (float)Screen.width * brushSize;
				ScreenShotPainter.instance.SetPaintingSize(brushSize, brushWidth);
				float widthLevel = Screen.width / brushSize;
				float heightLevel = Screen.width / brushSize;
				Icon.transform.localScale = new Vector3(widthLevel / Icon.rectTransform.rect.width, heightLevel / Icon.rectTransform.rect.height, 1f);
            }
			// The label shows the raw slider value, not brushSize.
			Penvalue.text = PenSizeSlider.value.ToString();
        }

		public void RefreshAlphaSet ()
		{
			Color col = Icon.color;
			// The slider value is divided by 100, so 50 gives alpha 0.5 and the label reads "50%".
			// The whole color, alpha included, goes to the painter.
			col.a = AlphaSlider.value / 100;
			Icon.color = col;
			ScreenShotPainter.instance.SetPaintColor(Icon.color);
			AlphaValue.text = AlphaSlider.value.ToString() + "%";
		}

		/// <summary>
		/// Saves on the frame S goes down.
		/// </summary>
		void HandleSaveClearColorInput()
		{
			if (Input.GetKeyDown(KeyCode.S))
			{
				SaveDrawing();
			}
		}

		/// <summary>
		/// Captures the screen into a Drawings folder under Application.dataPath, named by a
		/// timestamp to the second, so two saves in the same second share a path. CreateDirectory
		/// does nothing if the folder already exists.
		/// </summary>
		void SaveDrawing()
		{
			// 获取当前时间
			string timestamp = System.DateTime.Now.ToString("yyyyMMddHHmmss");

			// 拼接保存路径
			string savePath = Application.dataPath + "/Drawings/" + timestamp + ".png";

			// 创建保存路径的目录
			System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(savePath));

			// 截屏保存
			ScreenCapture.CaptureScreenshot(savePath);

			// 输出保存路径到日志
			Debug.Log("Drawing saved to: " + savePath);
		}


		protected override void OnOpen(IUIData uiData = null)
		{
			// These registrations have no automatic removal. OnHide unregisters the same two
			// methods, which pairs each open with a hide.
			TypeEventSystem.Global.Register<BeginScreenShot>(OnBeginScreenShot);
            TypeEventSystem.Global.Register<EndScreenShot>(OnEndScreenShot);
			Show3DCamera.instance.lockMove = true;
            DrawController.instance.gameObject.SetActive(true);
			// The painter gets the draw target, background, circle and rect images before
			// SwitchOn. The color, alpha and size that follow make the painter's state match the
			// toolbar from the start.
			ScreenShotPainter.instance.Init(RawImg, captureBGImg, CirCleImg, RectImg);
			ScreenShotPainter.instance.SwitchOn(true);
			ScreenShotPainter.instance.SetPaintColor(Icon.color);
			// Runs after SetPaintColor and sends the color again with the slider's alpha, so the
			// slider value overrides the alpha stored in Icon.
			RefreshAlphaSet();
			RefreshPenSize();
        }

        private void OnEndScreenShot(EndScreenShot shot)
        {
			Content.gameObject.SetActive(true);
		}

        private void OnBeginScreenShot(BeginScreenShot shot)
        {
            // Hides the toolbar while a screenshot is being taken. OnEndScreenShot shows it again.
            Content.gameObject.SetActive(false);
        }

        protected override void OnShow()
		{
		}

		protected override void OnHide()
		{
			// Undoes OnOpen: camera movement unlocks and the draw controller turns off.
			Show3DCamera.instance.lockMove = false;
            DrawController.instance.gameObject.SetActive(false);
			TypeEventSystem.Global.UnRegister<BeginScreenShot>(OnBeginScreenShot);
			TypeEventSystem.Global.UnRegister<EndScreenShot>(OnEndScreenShot);
		}

		protected override void OnClose()
		{

		}


		protected override void ClearUIComponents()
		{
			mask = null;
			captureBGImg = null;
			RawImg = null;
			Content = null;
			Pen = null;
			Eraser = null;
			Line = null;
			Rect = null;
			Circle = null;
			Arrow = null;
			ColorAreaBtn = null;
			Colors = null;
			Black = null;
			Red = null;
			Green = null;
			Blue = null;
			Yellow = null;
			Cyan = null;
			Purple = null;
			White = null;
			More = null;
			Penvalue = null;
			PenSizeSlider = null;
			PenHandle = null;
			AlphaValue = null;
			AlphaSlider = null;
			AlphaHandle = null;
			Icon = null;
			ClearBtn = null;
			BackBtn = null;
			HideBtn = null;
			CloseBtn = null;
			CirCleImg = null;
			RectImg = null;
			ColorArea = null;
			colorPicker = null;
			
			mData = null;
		}

		public UIDrawData Data
		{
			get
			{
				return mData;
			}
		}

		/// <summary>
		/// The getter makes default data on first read, and the setter also writes the base
		/// mUIData.
		/// </summary>
		UIDrawData mData
		{
			get
			{
				return mPrivateData ?? (mPrivateData = new UIDrawData());
			}
			set
			{
				mUIData = value;
				mPrivateData = value;
			}
		}
	}
}
