/*
 * Lets the user fly a camera with keys and turn it by dragging with the right mouse button. Update
 * moves through a CharacterController along the camera's own axes and, while dragging, adds mouse
 * deltas to stored pitch and yaw, clamps pitch and rebuilds the rotation from them. Those stored
 * angles must match the transform, so the methods that set rotation from outside call
 * SyncRotation, and each drag start resyncs too. Rotation speed follows the app's MouseMoveSpeed
 * setting, and SetLock turns movement and rotation on or off separately.
 */
using UnityEngine;

public class FreeCameraController : MonoBehaviour
{
    public static FreeCameraController instance;

    public float moveSpeed = 5f;        // 相机移动速度
    public float rotateSpeed = 0.05f;    // 鼠标视角旋转速度
    /// <summary>
    /// Pitch is clamped to plus or minus this many degrees while dragging.
    /// </summary>
    public float xRotationLimit = 80f;  // 垂直旋转限制（改为80度，避免抖动）
    public bool enableCollision;
    public bool isMov = true; //允许移动或者旋转;
    public bool isRot = true; //允许移动或者旋转;
    
    private Vector3 lastMousePosition; // 上一次鼠标位置
    private bool isDragging;           // 是否正在拖动视角

    private float xRotation=0; // 垂直旋转角度
    private float yRotation=0; // 水平旋转角度
    
    private CharacterController controller;
    

    void Awake()
    {
        instance = this;

        DontDestroyOnLoad(this);
        
        controller = GetComponent<CharacterController>();
        
        // Applies the current setting at once and again on each change.
        Global.appSetting.MouseMoveSpeed.RegisterWithInitValue(v => this.rotateSpeed = v);
    }
    

    /// <summary>
    /// Q adds up and E adds down, so holding both cancels to zero.
    /// </summary>
    Vector3 GetInputTranslationDirection()
    {
        Vector3 direction = new Vector3();
        if (Input.GetKey(KeyCode.Q))
        {
            direction += Vector3.up;
        }
        if (Input.GetKey(KeyCode.E))
        {
            direction += Vector3.down;
        }
        return direction;
    }
    
    void Update()
    {
        if (isMov)
        {
            // W键移动
            if (Input.GetKey(KeyCode.W))
            {
                // TransformDirection turns local forward into world space, so W moves where the
                // camera faces, including up or down when pitched.
                Vector3 movementW = transform.TransformDirection(Vector3.forward);
                // Speed times deltaTime keeps travel at moveSpeed units per second at any frame
                // rate, and CharacterController.Move stops against colliders.
                controller.Move(movementW * moveSpeed * Time.deltaTime);
            }

            // S键移动
            if (Input.GetKey(KeyCode.S))
            {
                Vector3 movementS = transform.TransformDirection(Vector3.back);
                controller.Move(movementS * moveSpeed * Time.deltaTime);
            }

            // A键移动
            if (Input.GetKey(KeyCode.A))
            {
                Vector3 movementA = transform.TransformDirection(Vector3.left);
                controller.Move(movementA * moveSpeed * Time.deltaTime); // 沿-X方向
            }

            // D键移动
            if (Input.GetKey(KeyCode.D))
            {
                Vector3 movementD = transform.TransformDirection(Vector3.right);
                controller.Move(movementD * moveSpeed * Time.deltaTime);
            }

            // Q键向上移动
            if (Input.GetKey(KeyCode.Q))
            {
                // Up is the camera's local up here, so when pitched Q moves along the tilted axis
                // rather than straight up.
                Vector3 movementQ = transform.TransformDirection(Vector3.up);
                controller.Move(movementQ * moveSpeed * Time.deltaTime);
            }

            // E键向下移动
            if (Input.GetKey(KeyCode.E))
            {
                Vector3 movementE = transform.TransformDirection(Vector3.down);
                controller.Move(movementE * moveSpeed * Time.deltaTime);
            }
        }

        if (isRot)
        {
            // 右键开始拖动视角
            if (Input.GetMouseButtonDown(1))
            {
                lastMousePosition = Input.mousePosition;
                isDragging = true;
                // Resyncs the stored angles from the transform so a rotation set elsewhere is not
                // overwritten by stale values on the first drag frame.
                SyncRotation();
            
            }

            // 右键结束拖动视角
            if (Input.GetMouseButtonUp(1))
            {
                isDragging = false;
            }

            // 拖动视角
            if (isDragging)
            {
                // 获取鼠标位移
                Vector3 mouseDelta = Input.mousePosition - lastMousePosition;
                lastMousePosition = Input.mousePosition;

                // 根据鼠标位移调整视角方向
                xRotation -= mouseDelta.y * rotateSpeed;  // 上下视角由Y轴驱动
                yRotation += mouseDelta.x * rotateSpeed;  // 左右视角由X轴驱动

                // 限制垂直视角范围
                xRotation = Mathf.Clamp(xRotation, -xRotationLimit, xRotationLimit);

                // 应用旋转
                transform.rotation = Quaternion.Euler(xRotation, yRotation, 0);
            }
        }
        
        
    }

    // 看向指定方向
    //警告：xRotation限制可能失效
    public void LookAtPos( Vector3 direction)
    {
        // 应用旋转
        Quaternion targetRotation = Quaternion.LookRotation(direction);
        transform.rotation = targetRotation;
        
        SyncRotation(); // 同步旋转值
    }
    public void Rotate(Vector3 eulerAngles)
    {
        transform.eulerAngles = eulerAngles;
        SyncRotation(); // 同步旋转值
    }

    /// <summary>
    /// 同步旋转值到当前物体的旋转上
    /// </summary>
    public void SyncRotation()
    {
        // eulerAngles reports each angle from 0 to 360, so values above 180 shift down into the
        // signed range the clamp expects; for example 350 becomes -10.
        Vector3 currentRotation = transform.eulerAngles;

        xRotation = currentRotation.x;
        yRotation = currentRotation.y;
        if (xRotation > 180f)
        {
            xRotation -= 360f;
        }
        else if (xRotation < -180f)
        {
            xRotation += 360f;
        }

        if (yRotation > 180f)
        {
            yRotation -= 360f;
        }
        else if (yRotation < -180f)
        {
            yRotation += 360f;
        }


        // Writes the angles back with roll set to zero, dropping any z rotation.
        transform.eulerAngles = new Vector3(xRotation, yRotation, 0);
    }
    
    
    /// <summary>
    /// 是否允许相机移动或者旋转;
    /// </summary>
    /// <param name="isMov"></param>
    /// <param name="isRot"></param>
    public void SetLock(bool isMov,bool isRot)
    {
        this.isMov = isMov;
        this.isRot = isRot;
    }
    
}
