/*
 * Keeps a single persistent drawing camera that hands out LineRenderer copies and undoes them in
 * reverse order. Awake publishes the instance and gives the template line a default sprite
 * material if it has none; Start then hides the whole object, so it has to be activated before
 * drawing shows. Each factory call clones the template under this transform and pushes it on a
 * stack; Remove pops and destroys the newest, and Clear repeats that until the stack is empty.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Rendering.Universal;
public class DrawController : MonoBehaviour
{
    public static DrawController instance;
    [HideInInspector]
    public Camera self;
    
    public LineRenderer lineRenderer;
    
    /// <summary>
    /// The newest line is on top, so Remove undoes the latest stroke first.
    /// </summary>
    Stack<LineRenderer> lines = new Stack<LineRenderer>();
    void Awake()
    {
        instance = this;
        self = GetComponent<Camera>();
        DontDestroyOnLoad(this);
        if (lineRenderer.material == null)
        {
            lineRenderer.material = new Material(Shader.Find("Sprites/Default"));
        }
    }

    void Start()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 线生成
    /// </summary>
    /// <returns></returns>
    public LineRenderer LineRendererFactory()
    {
        LineRenderer lr = Instantiate(lineRenderer, transform);
        lines.Push(lr);
        return lr;
    }

    /// <summary>
    /// 撤回操作
    /// </summary>
    public void Remove()
    {
        if (lines.Count > 0)
        {
            LineRenderer lr = lines.Pop();
            lr.positionCount = 0;
            Destroy(lr.gameObject);
        }
    }
    /// <summary>
    /// 清空所有
    /// </summary>
    public void Clear()
    {
        while (lines.Count > 0)
        {
            Remove();
        }

    }
    
    /// <summary>
    /// 设置二维相机的层叠
    /// </summary>
    /// <param name="subCamera"></param>
    /// <param name="baseCamera"></param>
    public static void SetupCameraStack(Camera subCamera, Camera baseCamera)
    {
        UniversalAdditionalCameraData universalAdditionalCameraData = baseCamera.GetUniversalAdditionalCameraData();
        // The Contains check keeps repeated calls from adding the same overlay camera twice.
        if (!universalAdditionalCameraData.cameraStack.Contains(subCamera))
        {
            universalAdditionalCameraData.cameraStack.Add(subCamera);
        }
    }
}
