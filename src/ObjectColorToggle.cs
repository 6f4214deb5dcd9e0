/*
 * Recolors a mesh for on, off and hover states while keeping the material's alpha. Awake takes the
 * material's starting color as the off color. On and hover store the main texture and clear it so
 * the flat color shows; off puts the stored texture back with the off color. OnHover skips hover
 * changes while the on color is showing.
 */
using UnityEngine;

public class ObjectColorToggle : MonoBehaviour
{
    public Color isOnColor = new Color(0.3372549f, 1, 0.627451f);
    public Color isOffColor = new Color(1, 1, 1);
    public Color isHoverColor = new Color(0.7254902f, 1, 0.84313726f);
    
    private MeshRenderer mesh;
    
    private Texture2D savedTexture; // 添加保存纹理的字段
    
    void Awake()
    {
        mesh = gameObject.GetComponent<MeshRenderer>();
        // Replaces the inspector off color so off restores the original tint; any assignment after
        // Awake replaces it again.
        isOffColor = mesh.material.color;
    }
    
    public enum State
    {
        On,
        Off,
        Hover
    }

    /// <summary>
    /// 开关变化时使用
    /// </summary>
    /// <param name="state"></param>
    public void SetColor( State state)
    {
        // Each state color takes the current alpha, so a transparent part stays transparent; for
        // example, alpha 0.4 turns isOnColor into (0.337, 1, 0.627, 0.4).
        float alpha = mesh.material.color.a;
        
        switch (state)
        {
            case State.On:
                isOnColor.a = alpha;
                // 保存当前纹理后再移除; after a hover the texture is already off and saved
                if (mesh.material.mainTexture != null) savedTexture = mesh.material.mainTexture as Texture2D;
                mesh.material.mainTexture = null;
                mesh.material.color = isOnColor;
                break;
            case State.Off:
                isOffColor.a = alpha;
                
                // Restores the last saved texture, or null if none was saved.
                mesh.material.mainTexture = savedTexture;
                mesh.material.color = isOffColor;
                break;
            case State.Hover:
                isHoverColor.a = alpha;
                // 保存当前纹理后再移除
                savedTexture = mesh.material.mainTexture as Texture2D;
                mesh.material.mainTexture = null;
                mesh.material.color = isHoverColor;
                break;
        }
        
    }

    // 设置悬浮状态
    public void OnHover( bool isOn)
    {
        // 如果当前是开启状态，不应用悬浮效果
        if (mesh.material.color == isOnColor)
        {
            return;
        }
        if (isOn)
        {
            SetColor(State.Hover);
        }
        else
        {
            SetColor(State.Off);
        }
        
    }

   
}
