// Stand-in for UnityEngine.Input, Touch, Screen and the orthographic Camera; touches come from the host; not Unity's code.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Each type here works only on what the host puts in: touches come from the host's list, and
    /// the screen size starts at 1280 by 720.
    /// </summary>
    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
        public int tapCount { get; set; }
    }

    public static class Input
    {
        internal static readonly List<Touch> touches = new List<Touch>();

        public static int touchCount => touches.Count;

        public static Touch GetTouch(int index) => touches[index];

        /// <summary>
        /// Always true in this stub, whatever the host is; Unity reports whether the device
        /// supports touch.
        /// </summary>
        public static bool touchSupported => true;
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1280;
        public static int height { get; internal set; } = 720;
        /// <summary>
        /// Fixed at 96 in this stub; Unity reports the device's real DPI, or 0 when it is not
        /// known.
        /// </summary>
        public static float dpi => 96f;
    }

    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public Color backgroundColor = Color.black;

        public static Camera main
        {
            get
            {
                foreach (var go in Engine.LiveObjects())
                    if (go.CompareTag("MainCamera"))
                    {
                        var cam = go.GetComponent<Camera>();
                        if (cam != null && cam.enabled)
                            return cam;
                    }
                return null;
            }
        }

        public float aspect => Screen.height == 0 ? 1f : (float)Screen.width / Screen.height;

        /// <summary>
        /// Both conversions use the orthographic mapping over the whole screen even when
        /// orthographic is false, where Unity would use a perspective projection.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float halfH = orthographicSize, halfW = orthographicSize * aspect;
            var local = new Vector3((position.x / Screen.width * 2f - 1f) * halfW,
                (position.y / Screen.height * 2f - 1f) * halfH, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            float halfH = orthographicSize, halfW = orthographicSize * aspect;
            var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3((local.x / halfW + 1f) / 2f * Screen.width, (local.y / halfH + 1f) / 2f * Screen.height, local.z);
        }
    }
}
