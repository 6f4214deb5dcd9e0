// Stand-in for URP's per-camera data (UnityEngine.Rendering.Universal): the camera stack.
using System.Collections.Generic;

namespace UnityEngine.Rendering.Universal
{
    public class UniversalAdditionalCameraData : MonoBehaviour
    {
        /// <summary>
        /// Plain list here; URP's cameraStack gives null for non-base cameras.
        /// </summary>
        public List<Camera> cameraStack = new List<Camera>();
    }

    public static class CameraExtensions
    {
        public static UniversalAdditionalCameraData GetUniversalAdditionalCameraData(this Camera camera)
        {
            var data = camera.GetComponent<UniversalAdditionalCameraData>();
            return data != null ? data : camera.gameObject.AddComponent<UniversalAdditionalCameraData>();
        }
    }
}
