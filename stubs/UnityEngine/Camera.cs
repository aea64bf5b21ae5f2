// Stand-in for the Unity engine (UnityEngine): Camera (orthographic screen <-> world mapping, Camera.main; draws nothing) and Screen.
namespace UnityEngine
{
    public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4 }

    /// <summary>The screen in pixels; the host may set it (the game is portrait, 768 x 1024 by default).</summary>
    public static class Screen
    {
        public static int width { get; set; } = 768;
        public static int height { get; set; } = 1024;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;

        internal static void Reset()
        {
            width = 768; height = 1024; orientation = ScreenOrientation.Portrait;
        }
    }

    /// <summary>
    /// Always orthographic and looking along +z without rotation: the screen's centre shows the camera's position, and
    /// Screen.height pixels show 2 * orthographicSize world units (5.12 by default: 100 pixels a unit).
    /// </summary>
    public sealed class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5.12f;
        public RenderTexture targetTexture { get; set; }

        /// <summary>The first enabled camera, on an active object, tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (var c in FindObjectsOfType<Camera>()) if (c.enabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        // The argument's z is the distance in front of the camera.
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float k = orthographicSize / (Screen.height / 2f);
            var c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * k, c.y + (p.y - Screen.height / 2f) * k, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            float k = (Screen.height / 2f) / orthographicSize;
            var c = transform.position;
            return new Vector3(Screen.width / 2f + (w.x - c.x) * k, Screen.height / 2f + (w.y - c.y) * k, w.z - c.z);
        }

        /// <summary>Draws nothing: a target texture keeps its pixels.</summary>
        public void Render() { }
    }
}
