// Stand-in for the Unity engine (UnityEngine): WWW reading local files (blank placeholders where none), AssetBundle.
using System.IO;
using System.Text;

namespace UnityEngine
{
    // Reads a file path or file:// URL; where no such file is, it gives a blank placeholder named after
    // the path's last part. Done one frame after it was made.
    public class WWW : CustomYieldInstruction, System.IDisposable
    {
        readonly int startFrame;
        readonly string placeholderName;
        Texture2D tex;
        AssetBundle bundle;

        public WWW(string url)
        {
            this.url = url;
            startFrame = Time.frameCount;
            string path = url.StartsWith("file://") ? url.Substring(7) : url;
            bytes = File.Exists(path) ? File.ReadAllBytes(path) : new byte[0];
            placeholderName = Path.GetFileName(path);
        }

        public string url { get; }
        public byte[] bytes { get; }
        public string error => null;
        public bool isDone => Time.frameCount > startFrame;
        public override bool keepWaiting => !isDone;
        public string text => Encoding.UTF8.GetString(bytes);

        public Texture2D texture
        {
            get
            {
                if (tex != null) return tex;
                tex = new Texture2D(4, 4) { name = placeholderName };
                if (bytes.Length > 0) tex.LoadImage(bytes);
                return tex;
            }
        }
        public Texture2D textureNonReadable => texture;
        public AssetBundle assetBundle => bundle ?? (bundle = new AssetBundle { name = placeholderName });

        public void Dispose() { }
    }

    public sealed class AssetBundle : Object
    {
        public void Unload(bool unloadAllLoadedObjects) { }
    }
}
