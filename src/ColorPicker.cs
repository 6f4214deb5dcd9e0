/*
 * Lets the user pick a color from the texture shown on this Image. A click, or moving the pointer
 * with the left button held, maps the pointer to a normalized point in the rect, moves the arrow
 * marker there, samples the pixel under it and sends the color to OnSelected. GetPixel needs a
 * CPU-readable texture, and Start only logs an error when it is not.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

[RequireComponent(typeof(Image))]
public class ColorPicker : MonoBehaviour, IPointerClickHandler, IPointerMoveHandler
{
    private RectTransform _rectTransform;
    private Texture2D _colorTexture;
    public RectTransform arrow;

    //选择了颜色之后的回调
    public Action<Color> OnSelected;

    void Start()
    {
        _rectTransform = GetComponent<RectTransform>();
      
        _colorTexture = GetComponent<Image>().mainTexture as Texture2D;

      

        if (!_colorTexture.isReadable)
        {
            Debug.LogError("请开启纹理的Read/Write Enabled: " + _colorTexture.name);
        }
    }

    void OnEnable()
    {
        //隐藏箭头
        arrow.localPosition = new Vector3(-1000, -1000, 0);
        arrow.gameObject.SetActive(true);
    }
    void OnDisable()
    {
        arrow.gameObject.SetActive(false);
    }

    /// <summary>
    /// Reached from a click, and from OnPointerMove while the left button is down. Converts the
    /// pointer position to a point inside the rect.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        Vector2 localPos;

        //点击位置的范围
        RectTransformUtility.ScreenPointToLocalPointInRectangle(
            _rectTransform,
            eventData.position,
            eventData.pressEventCamera,
            out localPos);

        //对应的颜色
        Vector2 uv = Rect.PointToNormalized(_rectTransform.rect, localPos);

        //设置箭头位置
        arrow.localPosition = localPos;

        Color color = GetColorFromUV(uv);
        OnSelected?.Invoke(color);
    }



    /// <summary>
    /// Example: uv (0.5, 0.25) on a 256x128 texture gives pixel (128, 32); uv.x of 1.0 gives 256,
    /// which the clamp turns into 255.
    /// </summary>
    private Color GetColorFromUV(Vector2 uv)
    {
        // 将UV坐标转换为纹理坐标
        int x = Mathf.FloorToInt(uv.x * _colorTexture.width);
        int y = Mathf.FloorToInt(uv.y * _colorTexture.height);

        // 确保坐标在纹理范围内
        x = Mathf.Clamp(x, 0, _colorTexture.width - 1);
        y = Mathf.Clamp(y, 0, _colorTexture.height - 1);

        // 获取该位置的颜色
        return _colorTexture.GetPixel(x, y);
    }

    public void OnPointerMove(PointerEventData eventData)
    {
        // Input.GetMouseButton reads the legacy input state, so only a held left button turns
        // pointer moves into picks.
        if (Input.GetMouseButton(0))
        {
            OnPointerClick(eventData);
        }
    }
}
