/*
 * Drags an object across a plane facing the camera while dragging is switched on through IObjDrag.
 * On press it records the offset from the cursor point to the object's position and locks the 3D
 * camera's movement; each drag frame keeps that offset; release unlocks the camera and raises
 * OnDragEnd. The position taken in Start is where a double click slides it back.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

public class ObjDrag : MonoBehaviour, IObjDrag
{
   
    bool IObjDrag.isOn { get => isOn; set => isOn = value; }

    UnityEvent<GameObject> IObjDrag.OnDragEnd
    {
        // Recreates the event if it is null, so callers always get an event they can add listeners
        // to.
        get { if (OnDragEnd == null) OnDragEnd = new UnityEvent<GameObject>(); return OnDragEnd; }
    }

    /// <summary>
    /// 拖拽结束
    /// </summary>
    UnityEvent<GameObject> OnDragEnd=new UnityEvent<GameObject>();
    
    
    /// <summary>
    /// Keeps the grabbed point under the cursor instead of snapping the object's center to it.
    /// </summary>
    private Vector3 offset; // 鼠标点击点与物体中心的偏移量
    private bool isOn;
    
    private Vector3 startPosition;
   

    void Start()
    {
        startPosition= gameObject.transform.position;
    }

    void OnMouseUp()
    {
        // A release is ignored while off, so OnDragEnd fires only for allowed drags.
        if (isOn)
        {
            Show3DCamera.instance.lockMove = false;
            OnDragEnd?.Invoke(gameObject);
        }
    }
    void OnMouseDown()
    {
        if (isOn)
        {
            Vector3 mouseWorldPosition = GetMouseWorldPositionOnPlane();
            // Example: object at (0,0,5) and cursor point (0.2,0,5) give offset (-0.2,0,0).
            offset = transform.position - mouseWorldPosition;
            Show3DCamera.instance.lockMove = true;
        }
    }
    // 当鼠标拖动时调用
    void OnMouseDrag()
    {
        if (isOn)
        {
            Vector3 mouseWorldPosition = GetMouseWorldPositionOnPlane();
            // 保持物体在鼠标点的深度位置
            transform.position = mouseWorldPosition + offset;
        }
    }
    // 获取鼠标在垂直于相机的平面上的位置
    Vector3 GetMouseWorldPositionOnPlane()
    {
        // 获取鼠标屏幕位置
        Vector3 mouseScreenPosition = Input.mousePosition;

        // 计算平面距离相机的距离
        mouseScreenPosition.z = Camera.main.WorldToScreenPoint(transform.position).z;

        // 将屏幕位置转换为世界坐标
        Vector3 mouseWorldPosition = Camera.main.ScreenToWorldPoint(mouseScreenPosition);

        // 计算平面的法线向量
        Vector3 cameraForward = Camera.main.transform.forward;

        // 计算平面
        Plane plane = new Plane(cameraForward, transform.position);

        // 创建视线射线
        Ray cameraRay = Camera.main.ScreenPointToRay(mouseScreenPosition);

        // 计算射线与平面的交点
        float distanceToPoint;
        // The plane passes through the object with the camera's forward as normal, so the object
        // keeps its depth along that direction; a ray that misses the plane leaves the current
        // position.
        if (plane.Raycast(cameraRay, out distanceToPoint))
        {
            // 返回交点的世界坐标
            return cameraRay.GetPoint(distanceToPoint);
        }

        // 如果射线与平面不相交，返回当前物体位置
        return transform.position;
    }

    public void OnDoubleClick()
    {
        // Tweens back to the Start position over 0.1 seconds.
        transform.DOMove(startPosition,0.1f);
    }
}
