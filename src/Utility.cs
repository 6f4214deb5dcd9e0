using System.Globalization;
using UnityEngine;

public static class Utility
{
    /// <summary>
    /// "x,y,z" to a Vector3; also takes what a Vector3 prints, e.g. "(1.00, 2.00, 3.00)".
    /// </summary>
    public static Vector3 GetVector3FromStrArray(string str)
    {
        string[] values = str.Trim().Trim('(', ')').Split(',');
        return new Vector3(ParseFloat(values[0]), ParseFloat(values[1]), ParseFloat(values[2]));
    }

    private static float ParseFloat(string str)
    {
        return float.Parse(str.Trim(), CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// "Model/Body/Heart": the first name is an active object found by name, the rest is found
    /// under it with transform.Find, so inactive parts are found too. Null when missing.
    /// </summary>
    public static GameObject FindObj(this string path)
    {
        if (string.IsNullOrEmpty(path)) return null;
        int index = path.IndexOf('/');
        GameObject root = GameObject.Find(index < 0 ? path : path.Substring(0, index));
        if (root == null || index < 0) return root;
        Transform target = root.transform.Find(path.Substring(index + 1));
        return target != null ? target.gameObject : null;
    }

    /// <summary>
    /// Switches a URP material between transparent (alpha 0.3) and opaque (alpha 1).
    /// </summary>
    public static void SetSurfaceType(Material material, bool transparent)
    {
        material.SetFloat("_Surface", transparent ? 1 : 0);
        // BlendMode: One=1, Zero=0, SrcAlpha=5, OneMinusSrcAlpha=10
        material.SetFloat("_SrcBlend", transparent ? 5 : 1);
        material.SetFloat("_DstBlend", transparent ? 10 : 0);
        material.SetFloat("_ZWrite", transparent ? 0 : 1);
        material.renderQueue = transparent ? 3000 : 2000;
        if (transparent) material.EnableKeyword("_SURFACE_TYPE_TRANSPARENT");
        else material.DisableKeyword("_SURFACE_TYPE_TRANSPARENT");
        Color color = material.color;
        color.a = transparent ? 0.3f : 1f;
        material.color = color;
    }

    //物体在屏幕上的位置
    public static Vector2 GetScreenPosByObj(Transform trans)
    {
        return Camera.main.WorldToScreenPoint(trans.position);
    }

    public static Sprite GetSprite(this Texture2D texture)
    {
        return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
    }

    /// <summary>
    /// "#RRGGBB" or "#RRGGBBAA" to a Color; without alpha it is opaque.
    /// </summary>
    public static Color ToColor(this string hex)
    {
        string h = hex.Trim().TrimStart('#');
        byte Channel(int i) => byte.Parse(h.Substring(i, 2), NumberStyles.HexNumber);
        return new Color32(Channel(0), Channel(2), Channel(4), h.Length >= 8 ? Channel(6) : (byte)255);
    }
}
