/*
 * Turns on glow for a TextMeshPro text in Awake from the inspector values; fontMaterial gives this
 * text its own material instance, so other texts using the same font keep their look.
 */
using UnityEngine;
using TMPro;

public class FontColorItem:MonoBehaviour
{
    /// <summary>
    /// 自发光颜色
    /// </summary>
    public Color Glowcolor;
    
    public float offset;
    public float inner;
    public float outer;
    public float power;

    void Awake()
    {
        Material mat = GetComponent<TextMeshProUGUI>().fontMaterial;
        mat.SetColor("_GlowColor", Glowcolor);
        mat.SetFloat("_GlowOffset", offset);
        mat.SetFloat("_GlowInner", inner); //设置-光晕内部衰减系数 0-1
        mat.SetFloat("_GlowOuter", outer); //设置-光晕外部衰减系数 0-1
        mat.SetFloat("_GlowPower", power);
        mat.EnableKeyword("GLOW_ON"); //开启字体材质的辉光
    }
}
