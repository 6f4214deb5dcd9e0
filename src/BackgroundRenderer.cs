/*
 * Draws the assigned texture stretched to the current screen size on each OnGUI repaint pass.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class BackgroundRenderer : MonoBehaviour
{
    public Texture2D backgroundTexture; // 将你的背景图片拖到这里

    void OnGUI()
    {
        // 确保只在渲染事件时绘制
        if (Event.current.type == EventType.Repaint)
        {
            // 绘制纹理到屏幕，完全覆盖屏幕
            Graphics.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), backgroundTexture);
        }
    }
}
