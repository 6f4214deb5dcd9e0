// Stand-in for ScreenShotPainter and PaintingParams, a published screenshot painter that the project
// extended: it paints with the mouse on a screen-sized texture shown by a RawImage.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class PaintingParams
{
    public const float BrushSizeFactor = 300f, BrushSizeMaxValue = 50f, EraserSizeFactor = 50f, EraserSizeMaxValue = 50f;
}

/// <summary>
/// While on and its paint image is shown, the left mouse button paints: Pen and Eraser along the mouse
/// path, Line, Rect and Circle from press to release (Rect and Circle show their image while dragging).
/// A brush of size s is Screen.width / s pixels across. Each stroke, and each Clear, is one Undo step.
/// </summary>
public class ScreenShotPainter : MonoBehaviour
{
    public enum Status { Pen, Eraser, Line, Rect, Circle }

    public static ScreenShotPainter instance;
    static ScreenShotPainter() { Engine.Resetting += () => instance = null; }

    RawImage paint;
    Image circleImg, rectImg;
    Texture2D tex;
    readonly Stack<Dictionary<int, Color>> undo = new Stack<Dictionary<int, Color>>();
    Dictionary<int, Color> stroke; // pixels the stroke in progress changed, with their colours before it
    Vector2 start, last;

    public bool isOn { get; private set; }
    public Status status { get; private set; }
    public Color paintColor { get; private set; } = new Color(0, 0, 0, 1);
    public Vector2 paintingSize { get; private set; } // (size, sizeY) as last set
    public Vector2 eraserSize { get; private set; }

    void Awake()
    {
        instance = this;
        paintingSize = eraserSize = new Vector2(100f, 100f * Screen.height / Screen.width);
    }

    /// <summary>Makes a new transparent Screen.width x Screen.height picture and shows it on paint.</summary>
    public void Init(RawImage paint, RawImage background, Image circle, Image rect)
    {
        this.paint = paint; circleImg = circle; rectImg = rect;
        tex = new Texture2D(Screen.width, Screen.height) { name = "Paint" };
        Array.Fill(tex.px, new Color(0, 0, 0, 0));
        if (paint != null) paint.texture = tex;
        undo.Clear(); stroke = null;
        Show(circle, false); Show(rect, false);
    }

    public void SwitchOn(bool on)
    {
        if (!on && stroke != null) EndStroke();
        isOn = on;
    }

    public void SetStatus(Status s) => status = s;
    public void SetPaintColor(Color color) => paintColor = color;
    public void SetPaintingSize(float size, float sizeY) => paintingSize = new Vector2(size, sizeY);
    public void SetEraserSize(float size, float sizeY) => eraserSize = new Vector2(size, sizeY);

    public void Undo()
    {
        if (stroke != null) EndStroke();
        if (undo.Count == 0) return;
        foreach (var kv in undo.Pop()) tex.px[kv.Key] = kv.Value;
        tex.Apply();
    }

    public void Clear()
    {
        if (tex == null) return;
        if (stroke != null) EndStroke();
        var rec = new Dictionary<int, Color>();
        for (int i = 0; i < tex.px.Length; i++)
        {
            Color c = tex.px[i];
            if (c.r != 0 || c.g != 0 || c.b != 0 || c.a != 0) { rec[i] = c; tex.px[i] = new Color(0, 0, 0, 0); }
        }
        undo.Push(rec);
        tex.Apply();
    }

    void Update()
    {
        if (!isOn || tex == null) return;
        Vector3 m3 = Input.mousePosition;
        var m = new Vector2(m3.x, m3.y);
        if (stroke == null && Input.GetMouseButtonDown(0) && paint != null && paint.isActiveAndEnabled)
        {
            stroke = new Dictionary<int, Color>();
            start = last = m;
        }
        if (stroke == null) return;
        if (status == Status.Pen || status == Status.Eraser) Segment(last, m, status == Status.Eraser);
        else if (status != Status.Line) Preview(m);
        last = m;
        if (!Input.GetMouseButton(0)) EndStroke();
    }

    void EndStroke()
    {
        Show(circleImg, false); Show(rectImg, false);
        float x0 = start.x, y0 = start.y, x1 = last.x, y1 = last.y;
        if (status == Status.Line) Segment(start, last, false);
        else if (status == Status.Rect)
        {
            var c = new[] { new Vector2(x0, y0), new Vector2(x1, y0), new Vector2(x1, y1), new Vector2(x0, y1) };
            for (int i = 0; i < 4; i++) Segment(c[i], c[(i + 1) % 4], false);
        }
        else if (status == Status.Circle) // the ellipse inside the dragged box
        {
            float cx = (x0 + x1) / 2, cy = (y0 + y1) / 2, a = Math.Abs(x1 - x0) / 2, b = Math.Abs(y1 - y0) / 2;
            int n = Math.Max(16, (int)(Math.PI * Math.Max(a, b)));
            Vector2 P(int k) => new Vector2(cx + a * (float)Math.Cos(2 * Math.PI * k / n), cy + b * (float)Math.Sin(2 * Math.PI * k / n));
            for (int k = 0; k < n; k++) Segment(P(k), P(k + 1), false);
        }
        undo.Push(stroke);
        stroke = null;
        tex.Apply();
    }

    /// <summary>Paints (or erases) every pixel within the brush's ellipse of the segment a-b, once per stroke.</summary>
    void Segment(Vector2 a, Vector2 b, bool erase)
    {
        Vector2 size = erase ? eraserSize : paintingSize;
        float rx = Math.Max(0.5f, Screen.width / Math.Max(size.x, 1e-3f) / 2), ry = Math.Max(0.5f, Screen.height / Math.Max(size.y, 1e-3f) / 2);
        int xa = Math.Max(0, (int)Math.Floor(Math.Min(a.x, b.x) - rx)), xb = Math.Min(tex.width - 1, (int)Math.Ceiling(Math.Max(a.x, b.x) + rx));
        int ya = Math.Max(0, (int)Math.Floor(Math.Min(a.y, b.y) - ry)), yb = Math.Min(tex.height - 1, (int)Math.Ceiling(Math.Max(a.y, b.y) + ry));
        float dx = (b.x - a.x) / rx, dy = (b.y - a.y) / ry, dd = dx * dx + dy * dy;
        for (int y = ya; y <= yb; y++)
            for (int x = xa; x <= xb; x++)
            {
                float px = (x - a.x) / rx, py = (y - a.y) / ry; // in brush radii, so the brush is a unit circle
                float t = dd > 0 ? Math.Clamp((px * dx + py * dy) / dd, 0, 1) : 0;
                float ex = px - t * dx, ey = py - t * dy;
                int i = y * tex.width + x;
                if (ex * ex + ey * ey > 1 || stroke.ContainsKey(i)) continue;
                stroke[i] = tex.px[i];
                tex.px[i] = erase ? new Color(0, 0, 0, 0) : Graphics.Over(paintColor, tex.px[i]);
            }
    }

    void Preview(Vector2 m)
    {
        Image img = status == Status.Rect ? rectImg : circleImg;
        if (img == null) return;
        Show(img, true);
        RectTransform rt = img.rectTransform;
        if (rt == null) return;
        float w = Math.Abs(m.x - start.x), h = Math.Abs(m.y - start.y);
        rt.sizeDelta = new Vector2(w, h);
        rt.position = new Vector3(Math.Min(m.x, start.x) + rt.pivot.x * w, Math.Min(m.y, start.y) + rt.pivot.y * h, 0);
    }

    static void Show(Image img, bool on)
    {
        if (img != null) img.gameObject.SetActive(on);
    }
}
