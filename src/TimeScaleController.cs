using UnityEngine;
public class TimeScaleController : MonoBehaviour
{

    [Range(0, 10)] //通过这个可以 ，让变量不能无限变大变小，可以设置一个范围
    public float animSpeed = 1;//调试值要写在外面

    private void Awake()
    {
        // Starts hidden, so none of the hotkeys below work until another script activates this
        // object.
        gameObject.SetActive(false);
    }
    void Update()
    {
        // Applied every frame, so a key press takes effect on the next frame. Range only limits
        // the Inspector slider: F8 can step past 10, and F7 stops at 0.
        Time.timeScale = animSpeed;
        if (Input.GetKeyUp(KeyCode.F8))
        {
            animSpeed += 1;
        }

        if (Input.GetKeyUp(KeyCode.F7))
        {
            animSpeed = Mathf.Max(0, animSpeed - 1);
        }
        if (Input.GetKeyUp(KeyCode.F12))
        {
            animSpeed = 1;
        }
        if (Input.GetKeyUp(KeyCode.F11))
        {
            animSpeed = 0;
        }


        if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
        {
            if (Input.GetKeyDown(KeyCode.C))
            {
                // Copies position and rotation as two Vector3 strings joined by '|', the layout
                // that Ctrl+V reads back.
                GUIUtility.systemCopyBuffer = string.Format("{0}|{1}", gameObject.transform.position, gameObject.transform.eulerAngles);
            }

            if (Input.GetKeyDown(KeyCode.V))
            {
                string strVal = GUIUtility.systemCopyBuffer;
                Debug.Log("当前剪贴板：" + strVal);
                // The brackets come off so that each half is a bare comma list.
                strVal = strVal.Replace("(", "");
                strVal = strVal.Replace(")", "");
          
                // Clipboard text without a '|' is not a copied transform and is left alone.
                string[] transformStrs = strVal.Split('|'); 
                if (transformStrs.Length < 2) return;
                gameObject.transform.position = Utility.GetVector3FromStrArray(transformStrs[0]);
                gameObject.transform.eulerAngles = Utility.GetVector3FromStrArray(transformStrs[1]);
          
            }
        }
    }
}
