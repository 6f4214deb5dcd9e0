/*
 * Fetches the report template from Global.reportDemoPath with a web request and passes its bytes,
 * their length and the report JSON to a browser-side function for download.
 */
using System.Collections;
using System.Runtime.InteropServices;
using QFramework;
using UnityEngine;
using UnityEngine.Networking;

public class WebGLDownLoadFile : MonoSingleton<WebGLDownLoadFile>
{
    [DllImport("__Internal")]
    private static extern void WebGLDownloadWord(byte[] array, int size, string reportjson);
    public void Download(string json)
    {
        StartCoroutine(WebGLDownloadWord(json));
    }

 

    private IEnumerator WebGLDownloadWord(string json)
    {
        using var request = UnityWebRequest.Get(Global.reportDemoPath);
        yield return request.SendWebRequest();
        // When the request fails, only the error is logged and nothing reaches the browser
        // function.
        if (!string.IsNullOrEmpty(request.error))
        {
            Debug.Log("错误路径:" + request.error);
        }
        else
        {
            DownloadDocx(request.downloadHandler.data,json);
        }
    }
    public void DownloadDocx(byte[] bytes, string reportjson)
    {
        WebGLDownloadWord(bytes, bytes.Length, reportjson);
    }

}
