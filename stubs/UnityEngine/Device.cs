// Stand-in for the Unity engine (UnityEngine): devices (WebCamTexture with blank frames, WebCamDevice, AndroidJavaObject).
namespace UnityEngine
{
    public struct WebCamDevice
    {
        internal WebCamDevice(string name, bool front) { this.name = name; isFrontFacing = front; }
        public string name { get; }
        public bool isFrontFacing { get; }
    }

    // A camera of the asked size whose frames stay blank; a new frame arrives every frame after Play.
    public sealed class WebCamTexture : Texture
    {
        static readonly WebCamDevice[] cameras = { new WebCamDevice("Back Camera", false), new WebCamDevice("Front Camera", true) };
        public static WebCamDevice[] devices => (WebCamDevice[])cameras.Clone();

        int playFrame;

        public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight)
        {
            name = deviceName;
            Allocate(requestedWidth, requestedHeight);
        }

        public float requestedFPS => 30f;
        public bool isPlaying { get; private set; }
        public bool didUpdateThisFrame => isPlaying && Time.frameCount > playFrame;
        public int videoRotationAngle => 0;
        public bool videoVerticallyMirrored => false;

        public void Play()
        {
            isPlaying = true;
            playFrame = Time.frameCount;
        }
        public void Pause() => isPlaying = false;
        public void Stop() => isPlaying = false;
    }

    // Android's Java bridge: nothing is reached; fields read as their default.
    public class AndroidJavaObject
    {
        public AndroidJavaObject(string className, params object[] args) { }
        public T GetStatic<T>(string fieldName) => default(T);
    }
}
