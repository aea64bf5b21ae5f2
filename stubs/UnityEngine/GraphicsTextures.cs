// Stand-in for the Unity engine (UnityEngine): textures (Texture, Texture2D, RenderTexture) holding real Color32 pixels, and PNG/JPG encoding.
using System.IO;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, BGRA32 = 14 }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp, Mirror, MirrorOnce }
    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, Default = 7 }

    public class Texture : Object
    {
        // Pixels row by row from the bottom row up, as Unity numbers them.
        internal Color32[] pixels = new Color32[0];
        public int width { get; internal set; }
        public int height { get; internal set; }
        public TextureWrapMode wrapMode { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;

        internal void Allocate(int w, int h)
        {
            width = w;
            height = h;
            pixels = new Color32[w * h];
        }

        internal Color32 Pixel(int x, int y)
        {
            if (width == 0 || height == 0) return new Color32(0, 0, 0, 0);
            if (wrapMode == TextureWrapMode.Repeat)
            {
                x = ((x % width) + width) % width;
                y = ((y % height) + height) % height;
            }
            else
            {
                x = Mathf.Clamp(x, 0, width - 1);
                y = Mathf.Clamp(y, 0, height - 1);
            }
            return pixels[y * width + x];
        }

        // Copies src into this texture's whole area, resampled by nearest pixel when the sizes differ.
        internal void CopyFrom(Texture src)
        {
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                    pixels[y * width + x] = src.Pixel(x * src.width / width, y * src.height / height);
        }
    }

    public class Texture2D : Texture
    {
        public TextureFormat format { get; private set; }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        /// <summary>
        /// mipChain is ignored here, so the texture has one level of pixels; Unity builds mipmap
        /// levels when it is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            format = textureFormat;
            Allocate(width, height);
        }

        public Color GetPixel(int x, int y) { return Pixel(x, y); }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = color;
        }

        public Color[] GetPixels() { return GetPixels(0, 0, width, height); }

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            var result = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++)
                    result[j * blockWidth + i] = pixels[(y + j) * width + x + i];
            return result;
        }

        public void SetPixels(Color[] colors) { SetPixels(0, 0, width, height, colors); }

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++)
                    pixels[(y + j) * width + x + i] = colors[j * blockWidth + i];
        }

        public Color32[] GetPixels32() { return (Color32[])pixels.Clone(); }

        public void SetPixels32(Color32[] colors) { System.Array.Copy(colors, pixels, pixels.Length); }

        // Pixels live on the CPU side only, so there is nothing to upload.
        public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false) { }

        /// <summary>
        /// Does nothing in this stub, so format and pixels stay as they were; Unity compresses the
        /// texture and changes its format.
        /// </summary>
        public void Compress(bool highQuality) { }

        public bool Resize(int width, int height)
        {
            Allocate(width, height);
            return true;
        }

        public bool Resize(int width, int height, TextureFormat format, bool hasMipMap)
        {
            this.format = format;
            return Resize(width, height);
        }

        // Reads from RenderTexture.active; with the screen active (null) the pixels read are blank.
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            RenderTexture rt = RenderTexture.active;
            int sx = (int)source.x, sy = (int)source.y;
            for (int j = 0; j < (int)source.height; j++)
                for (int i = 0; i < (int)source.width; i++)
                {
                    int x = sx + i, y = sy + j;
                    bool inside = rt != null && x >= 0 && y >= 0 && x < rt.width && y < rt.height;
                    SetPixel(destX + i, destY + j, inside ? rt.pixels[y * rt.width + x] : new Color32(0, 0, 0, 0));
                }
        }
    }

    public class RenderTexture : Texture
    {
        static RenderTexture() { Player.OnReset += () => active = null; }

        public static RenderTexture active { get; set; }
        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }

        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.depth = depth;
            this.format = format;
            Allocate(width, height);
        }

        public bool Create() { return true; }

        public void Release() { }

        /// <summary>
        /// Each call allocates a new texture in this stub; Unity hands back a pooled temporary of
        /// matching size and format when one is free.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0, RenderTextureFormat format = RenderTextureFormat.Default)
        {
            return new RenderTexture(width, height, depthBuffer, format);
        }

        /// <summary>
        /// Empty in this stub, so nothing goes back to a pool; in Unity the texture returns to the
        /// pool for later GetTemporary calls.
        /// </summary>
        public static void ReleaseTemporary(RenderTexture temp) { }
    }

    public static class ImageConversion
    {
        static byte[] Rows(Texture2D tex, int channels)
        {
            var data = new byte[tex.width * tex.height * channels];
            int k = 0;
            for (int y = tex.height - 1; y >= 0; y--)
                for (int x = 0; x < tex.width; x++)
                {
                    Color32 c = tex.pixels[y * tex.width + x];
                    data[k++] = c.r; data[k++] = c.g; data[k++] = c.b;
                    if (channels == 4) data[k++] = c.a;
                }
            return data;
        }

        public static byte[] EncodeToPNG(this Texture2D tex)
        {
            var stream = new MemoryStream();
            new StbImageWriteSharp.ImageWriter().WritePng(Rows(tex, 4), tex.width, tex.height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream);
            return stream.ToArray();
        }

        public static byte[] EncodeToJPG(this Texture2D tex, int quality = 75)
        {
            var stream = new MemoryStream();
            new StbImageWriteSharp.ImageWriter().WriteJpg(Rows(tex, 3), tex.width, tex.height, StbImageWriteSharp.ColorComponents.RedGreenBlue, stream, quality);
            return stream.ToArray();
        }

        /// <summary>
        /// markNonReadable is ignored and the format is left as it was; Unity changes the format to
        /// suit the loaded image and makes the texture unreadable when markNonReadable is true.
        /// </summary>
        public static bool LoadImage(this Texture2D tex, byte[] data, bool markNonReadable = false)
        {
            StbImageSharp.ImageResult image;
            try { image = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha); }
            catch (System.Exception) { return false; }
            tex.Resize(image.Width, image.Height);
            for (int y = 0; y < image.Height; y++)
                for (int x = 0; x < image.Width; x++)
                {
                    int k = ((image.Height - 1 - y) * image.Width + x) * 4;
                    tex.pixels[y * image.Width + x] = new Color32(image.Data[k], image.Data[k + 1], image.Data[k + 2], image.Data[k + 3]);
                }
            return true;
        }
    }
}
