using DG.Tweening;
using QFramework;
using UnityEngine;

/// <summary>
/// The body viewer's camera: it looks at a pivot from a distance. Left-drag turns it about the
/// pivot, the wheel zooms; nothing moves while lockMove or while the screen is locked (OnLock).
/// </summary>
public class Show3DCamera : MonoBehaviour
{
    public static Show3DCamera instance;

    public enum RotationType
    {
        Orbit,//直立旋转：水平绕世界上方向，俯仰有限制
        Spherical//球型旋转：绕相机自身的轴自由旋转
    }

    //为true时不响应鼠标（拖拽物体、画图时）
    public bool lockMove;

    //复位时的距离和角度
    public float distance = 5f;
    public float pitch = 0f;
    public float yaw = 0f;

    public float rotateSpeed = 0.2f;//每像素旋转的角度
    public float zoomSpeed = 0.5f;//滚轮每格的距离
    public float minDistance = 0.1f;
    public float pitchLimit = 80f;

    public Vector3 Pivot { get; private set; }
    public float Distance { get; private set; }
    public RotationType Mode { get; private set; } = RotationType.Orbit;

    private bool isLock;
    private bool isDragging;
    private Vector3 lastMousePosition;
    private float curPitch;
    private float curYaw;
    private Tween focusTween;

    void Awake()
    {
        instance = this;
        Distance = distance;
        Pivot = transform.position + transform.forward * distance;
        SyncAngles();
        TypeEventSystem.Global.Register<OnLock>(e => isLock = e.isLock).UnRegisterWhenGameObjectDestroyed(gameObject);
    }

    void Update()
    {
        if (lockMove || isLock)
        {
            isDragging = false;
            return;
        }
        if (Input.GetMouseButtonDown(0))
        {
            isDragging = true;
            lastMousePosition = Input.mousePosition;
        }
        if (!Input.GetMouseButton(0))
        {
            isDragging = false;
        }
        if (isDragging)
        {
            Vector3 delta = Input.mousePosition - lastMousePosition;
            lastMousePosition = Input.mousePosition;
            if (delta != Vector3.zero)
            {
                Rotate(delta.x * rotateSpeed, delta.y * rotateSpeed);
            }
        }
        float scroll = Input.mouseScrollDelta.y;
        if (scroll != 0)
        {
            StopFocus();
            Distance = Mathf.Max(minDistance, Distance - scroll * zoomSpeed);
            Apply();
        }
    }

    private void Rotate(float x, float y)
    {
        StopFocus();
        if (Mode == RotationType.Orbit)
        {
            curYaw += x;
            curPitch = Mathf.Clamp(curPitch - y, -pitchLimit, pitchLimit);
            transform.rotation = Quaternion.Euler(curPitch, curYaw, 0);
        }
        else
        {
            transform.rotation = Quaternion.AngleAxis(x, transform.up) * Quaternion.AngleAxis(-y, transform.right) * transform.rotation;
        }
        Apply();
    }

    public void ChangeMode(RotationType type)
    {
        Mode = type;
        if (Mode == RotationType.Orbit)
        {
            // Back to upright: keep the heading, drop the roll, clamp the pitch.
            SyncAngles();
            curPitch = Mathf.Clamp(curPitch, -pitchLimit, pitchLimit);
            transform.rotation = Quaternion.Euler(curPitch, curYaw, 0);
            Apply();
        }
    }

    /// <summary>
    /// Looks at target from the starting distance and angle.
    /// </summary>
    public void ResetCamera(Transform target)
    {
        StopFocus();
        Pivot = target.position;
        Distance = distance;
        curPitch = pitch;
        curYaw = yaw;
        transform.rotation = Quaternion.Euler(curPitch, curYaw, 0);
        Apply();
    }

    /// <summary>
    /// Moves in time seconds to look at pos from distance, along the current view direction;
    /// pos becomes the pivot.
    /// </summary>
    public void FocusObj(Vector3 pos, float distance, float time)
    {
        StopFocus();
        Pivot = pos;
        Distance = distance;
        focusTween = transform.DOMove(pos - transform.forward * distance, time);
    }

    private void StopFocus()
    {
        if (focusTween != null)
        {
            focusTween.Kill();
            focusTween = null;
        }
    }

    //相机在中心点前方distance处
    private void Apply()
    {
        transform.position = Pivot - transform.forward * Distance;
    }

    //由当前朝向得到俯仰和水平角度（-180~180）
    private void SyncAngles()
    {
        Vector3 euler = transform.eulerAngles;
        curPitch = euler.x > 180f ? euler.x - 360f : euler.x;
        curYaw = euler.y > 180f ? euler.y - 360f : euler.y;
    }
}
