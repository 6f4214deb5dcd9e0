/*
 * Captures the full screen once the current frame has rendered and hands it to the callback as a
 * PNG data URI string.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;



  public class ScreenShot : MonoBehaviour
    {
        //要截取的纹理
        public Texture2D screenImage;

        public void Shot(Action<string> callBack)
        {
            StartCoroutine(CaptureScreen(callBack));
        }

        /// <summary>
        /// Each call replaces screenImage with a new texture sized to the screen at that moment.
        /// </summary>
        private IEnumerator CaptureScreen(Action<string> callBack)
        {
            // ReadPixels has to wait until rendering is done, or it would read a partly drawn
            // frame.
            yield return new WaitForEndOfFrame();

            //初始化纹理大小   屏幕宽，高
            screenImage = new Texture2D(Screen.width, Screen.height);

            //ReadPixels 读取像素 参数为屏幕左下角的坐标
            screenImage.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);

            //应用
            screenImage.Apply();

            //转base64
            var base64Str = "data:image/png;base64," + Texture2DToBase64(screenImage);

        //基于客户端需要的回调内容可以不同
         callBack?.Invoke(base64Str);

        }

        /// <summary>
        /// 把截图的图片转为PNG编码的Base64字符串
        /// </summary>
        /// <param name="texture"></param>
        /// <returns></returns>
        public string Texture2DToBase64(Texture2D texture)
        {
            // EncodeToPNG works from the texture's CPU-side pixels, which ReadPixels followed by
            // Apply has filled.
            return Convert.ToBase64String(texture.EncodeToPNG());
        }
    }
