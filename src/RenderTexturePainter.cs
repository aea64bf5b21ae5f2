/*
 * A canvas whose pixels live in a CPU buffer, m_pixels. Init sizes that buffer and creates a
 * Texture2D, the RenderTexture that canvasMat shows, and a quad mesh if the object has none. Every
 * drawing call changes m_pixels, and Apply then uploads the buffer and blits it to the
 * RenderTexture. Drawing turns a stroke into evenly spaced pen stamps, and Stamp blends each one
 * into the buffer or erases with it. Every public method except EndDraw returns early until Init
 * has run. After Dispose they return early again, and Init can run once more.
 */
using UnityEngine;

/// <summary>
/// 画布：在自己的网格上显示一张 RenderTexture，在屏幕坐标处盖笔刷（penTex，没有时为圆形笔刷），或擦除。
/// Scribble 画布开始是空的，笔刷画出 sourceTexture（没有时画 penColor）；Copy 画布开始就是整张 sourceTexture。
/// 画布为 canvasWidth x canvasHeight 像素，网格上 100 像素一个单位；笔刷宽为 penTex 宽（圆形为 64）乘 brushScale 像素。
/// </summary>
public class RenderTexturePainter : MonoBehaviour
{
    public enum PaintType
    {
        Scribble,
        Copy,
    }

    public PaintType paintType;
    public Texture2D sourceTexture;
    public Texture2D penTex;
    public Texture maskTexture;
    public Shader paintShader;
    public Shader scribbleShader;

    public Color penColor = Color.white;
    public Color canvasColor = Color.white;
    public float brushScale = 1f;
    public bool isErase;

    public bool useSourceTexSize = true;
    public int canvasWidth = 512;
    public int canvasHeight = 512;
    public string sortingLayerName = "Default";
    public int sortingOrder;

    public bool isAutoInit = true;
    public bool isAutoDestroy = true;

    public bool isInited { get; private set; }
    public Material penMat { get; private set; }
    public Material canvasMat { get; private set; }
    public RenderTexture renderTexture { get; private set; }

    /// <summary>
    /// This property is write-only and keeps canvasColor's RGB with a new alpha; before Init there
    /// is no material, so setting it does nothing.
    /// </summary>
    public float canvasAlpha
    {
        set
        {
            if (canvasMat)
            {
                Color c = canvasColor;
                c.a = value;
                canvasMat.color = c;
            }
        }
    }

    const int RoundBrushSize = 64;

    Texture2D m_canvasTex;
    /// <summary>
    /// The buffer is stored in rows from the bottom row up, index y * canvasWidth + x, which is the
    /// order SetPixels32 expects.
    /// </summary>
    Color32[] m_pixels;
    Vector2 m_lastPos;
    /// <summary>
    /// This stays true from the first Drawing call of a stroke until EndDraw, so the next point is
    /// joined to m_lastPos.
    /// </summary>
    bool m_isDrawing;

    void Start()
    {
        if (isAutoInit && !isInited)
        {
            Init();
        }
    }

    void OnDestroy()
    {
        if (isAutoDestroy)
        {
            Dispose();
        }
    }

    public void Init()
    {
        // The source size replaces the set size, e.g. a 1024x768 source gives a 1024x768 canvas.
        if (useSourceTexSize && sourceTexture)
        {
            canvasWidth = sourceTexture.width;
            canvasHeight = sourceTexture.height;
        }

        renderTexture = new RenderTexture(canvasWidth, canvasHeight, 0);
        m_canvasTex = new Texture2D(canvasWidth, canvasHeight, TextureFormat.ARGB32, false);
        m_pixels = new Color32[canvasWidth * canvasHeight];

        // With no shader assigned, each material falls back to a shader found by name.
        penMat = new Material(paintShader ? paintShader : Shader.Find("Painter/Paint"));
        penMat.mainTexture = penTex;
        canvasMat = new Material(scribbleShader ? scribbleShader : Shader.Find("Painter/Canvas"));
        canvasMat.mainTexture = renderTexture;
        canvasMat.color = canvasColor;

        MeshFilter filter = GetComponent<MeshFilter>();
        if (filter == null)
        {
            filter = gameObject.AddComponent<MeshFilter>();
        }
        if (filter.sharedMesh == null)
        {
            // Half-extents are 0.005 of a pixel count, so the quad is 100 pixels per unit: a
            // 512-pixel canvas spans 5.12 units.
            float w = canvasWidth * 0.005f, h = canvasHeight * 0.005f;
            Mesh mesh = new Mesh();
            mesh.vertices = new[] { new Vector3(-w, -h), new Vector3(-w, h), new Vector3(w, h), new Vector3(w, -h) };
            // The UV (0,0) is at the bottom left, matching pixel row 0 in the buffer.
            mesh.uv = new[] { new Vector2(0, 0), new Vector2(0, 1), new Vector2(1, 1), new Vector2(1, 0) };
            mesh.triangles = new[] { 0, 1, 2, 0, 2, 3 };
            filter.sharedMesh = mesh;
        }
        MeshRenderer meshRenderer = GetComponent<MeshRenderer>();
        if (meshRenderer == null)
        {
            meshRenderer = gameObject.AddComponent<MeshRenderer>();
        }
        meshRenderer.sharedMaterial = canvasMat;
        meshRenderer.sortingLayerName = sortingLayerName;
        meshRenderer.sortingOrder = sortingOrder;

        // isInited must be set first, because ShowScribbleComplete and ClearCanvas both return
        // early while it is false.
        isInited = true;
        if (paintType == PaintType.Copy)
        {
            ShowScribbleComplete();
        }
        else
        {
            ClearCanvas();
        }
    }

    public void Dispose()
    {
        if (!isInited)
        {
            return;
        }
        // After this every drawing call returns early until Init builds the textures and buffer
        // again.
        isInited = false;
        m_isDrawing = false;
        Destroy(renderTexture);
        Destroy(m_canvasTex);
        renderTexture = null;
        m_canvasTex = null;
        m_pixels = null;
    }

    /// <summary>Stamps the pen at a screen point, joined to the last point of the stroke until EndDraw.</summary>
    public void Drawing(Vector3 screenPos, Camera cam = null, bool flag = false)
    {
        if (!isInited)
        {
            return;
        }
        Vector2 pos = ScreenToCanvas(screenPos, cam);
        float size = (penTex ? penTex.width : RoundBrushSize) * brushScale;
        // Stamps are spaced a quarter of the brush width apart, at least 1 pixel: a 64-pixel brush
        // gives a 16-pixel step, so a 100-pixel move takes ceil(100/16) = 7 stamps.
        float step = Mathf.Max(1f, size * 0.25f);
        // The first point of a stroke has zero distance, so the count is 0 and a single stamp
        // lands at pos.
        Vector2 from = m_isDrawing ? m_lastPos : pos;
        int count = Mathf.CeilToInt(Vector2.Distance(from, pos) / step);
        // With a count above zero, stamping starts at i = 1, because the previous point was
        // stamped by the last call and stamping it again would raise its alpha.
        for (int i = count == 0 ? 0 : 1; i <= count; i++)
        {
            StampPen(count == 0 ? pos : from + (pos - from) * (i / (float)count));
        }
        m_lastPos = pos;
        m_isDrawing = true;
        Apply();
    }

    /// <summary>Stamps a whole texture, scale times its size in canvas pixels, centred at a screen point.</summary>
    public void ClickDraw(Vector3 screenPos, Camera cam, Texture tex, float scale, Material mat)
    {
        if (!isInited || tex == null)
        {
            return;
        }
        // A texture that is not a Texture2D is read back through RenderTexture.active, and the
        // previous active target is restored afterwards.
        Texture2D readable = tex as Texture2D;
        if (readable == null)
        {
            RenderTexture last = RenderTexture.active;
            RenderTexture.active = tex as RenderTexture;
            readable = new Texture2D(tex.width, tex.height, TextureFormat.ARGB32, false);
            readable.ReadPixels(new Rect(0, 0, tex.width, tex.height), 0, 0);
            RenderTexture.active = last;
        }
        Vector2 center = ScreenToCanvas(screenPos, cam);
        // The scale sets the stamp size: scale 0.5 on a 200x100 texture gives 100x50, and stamp
        // pixel i samples texture column i*200/100 = 2i.
        int w = (int)Mathf.Round(tex.width * scale), h = (int)Mathf.Round(tex.height * scale);
        Stamp(center, w, h, (i, j, x, y) => readable.GetPixel(i * tex.width / w, j * tex.height / h));
        Apply();
    }

    public void EndDraw()
    {
        m_isDrawing = false;
    }

    public void ClearCanvas()
    {
        if (!isInited)
        {
            return;
        }
        // A fully transparent buffer gives a painted rate of 0.
        System.Array.Fill(m_pixels, new Color32(0, 0, 0, 0));
        Apply();
    }

    /// <summary>Shows the full picture: every pixel painted.</summary>
    public void ShowScribbleComplete()
    {
        if (!isInited)
        {
            return;
        }
        for (int y = 0; y < canvasHeight; y++)
        {
            for (int x = 0; x < canvasWidth; x++)
            {
                // The source is tinted by penColor here, the same as when a brush paints it.
                m_pixels[y * canvasWidth + x] = SourceColor(x, y);
            }
        }
        Apply();
    }

    /// <summary>
    /// The painted share of the canvas: its opaque pixels over those of the full picture
    /// (sourceTexture's opaque pixels, or the whole canvas without one).
    /// </summary>
    public float GetPaintedRate()
    {
        if (!isInited)
        {
            return 0f;
        }
        int painted = 0, full = 0;
        for (int y = 0; y < canvasHeight; y++)
        {
            for (int x = 0; x < canvasWidth; x++)
            {
                // A pixel counts as painted at alpha 128 of 255 or more. full counts the source's
                // half-opaque pixels under the same nearest-neighbour mapping; with no source, a
                // 512x512 canvas gives 262144. This scans the whole canvas on every call.
                if (m_pixels[y * canvasWidth + x].a >= 128) painted++;
                if (!sourceTexture || sourceTexture.GetPixel(x * sourceTexture.width / canvasWidth, y * sourceTexture.height / canvasHeight).a >= 0.5f) full++;
            }
        }
        // The result is capped at 1 because painted pixels can lie outside the source's opaque
        // area.
        return full == 0 ? 0f : Mathf.Min(1f, painted / (float)full);
    }

    Color SourceColor(int x, int y)
    {
        if (!sourceTexture)
        {
            return penColor;
        }
        // Nearest-neighbour mapping with integer division: with a 512 canvas and a 256 source,
        // canvas x 300 reads source x 150.
        return sourceTexture.GetPixel(x * sourceTexture.width / canvasWidth, y * sourceTexture.height / canvasHeight) * penColor;
    }

    // Screen point -> world through the camera -> the mesh's local bounds -> canvas pixels (from the bottom left).
    Vector2 ScreenToCanvas(Vector3 screenPos, Camera cam)
    {
        if (cam == null)
        {
            cam = Camera.main;
        }
        Vector3 local = transform.InverseTransformPoint(cam.ScreenToWorldPoint(screenPos));
        Bounds bounds = GetComponent<MeshFilter>().sharedMesh.bounds;
        // The mesh bounds map to the full canvas: the mesh centre gives 256 on a 512 canvas.
        // Points outside fall below 0 or past the width, and Stamp clips them.
        return new Vector2((local.x - bounds.min.x) / bounds.size.x * canvasWidth, (local.y - bounds.min.y) / bounds.size.y * canvasHeight);
    }

    void StampPen(Vector2 center)
    {
        int w = Mathf.Max(1, (int)Mathf.Round((penTex ? penTex.width : RoundBrushSize) * brushScale));
        int h = Mathf.Max(1, (int)Mathf.Round((penTex ? penTex.height : RoundBrushSize) * brushScale));
        Texture2D mask = maskTexture as Texture2D;
        Stamp(center, w, h, (i, j, x, y) =>
        {
            float a;
            if (penTex)
            {
                a = penTex.GetPixel(i * penTex.width / w, j * penTex.height / h).a;
            }
            else
            {
                // The offsets run from -0.5 to 0.5, and a pixel is inside the circle when its
                // squared distance is at most 0.25, i.e. a radius of 0.5; the edge is hard, alpha
                // 1 or 0.
                float dx = (i + 0.5f) / w - 0.5f, dy = (j + 0.5f) / h - 0.5f;
                a = dx * dx + dy * dy <= 0.25f ? 1f : 0f;
            }
            if (mask)
            {
                // The mask's alpha at the same canvas position scales the stamp, so areas where
                // the mask is transparent stay unpainted. A mask that is not a Texture2D gives
                // null and is ignored.
                a *= mask.GetPixel(x * mask.width / canvasWidth, y * mask.height / canvasHeight).a;
            }
            Color c = SourceColor(x, y);
            c.a *= a;
            return c;
        });
    }

    // Blends a w x h stamp centred on the canvas point: alpha over, or, when erasing, the stamp's alpha taken away.
    void Stamp(Vector2 center, int w, int h, System.Func<int, int, int, int, Color> sample)
    {
        // Rounding places the stamp's corner: centre x 10 with w 64 gives left -22, so i starts at
        // 22 and columns off the canvas are skipped. The upper bounds clip at the far edges.
        int left = (int)Mathf.Round(center.x - w * 0.5f), bottom = (int)Mathf.Round(center.y - h * 0.5f);
        for (int j = Mathf.Max(0, -bottom); j < h && bottom + j < canvasHeight; j++)
        {
            for (int i = Mathf.Max(0, -left); i < w && left + i < canvasWidth; i++)
            {
                int x = left + i, y = bottom + j;
                Color src = sample(i, j, x, y);
                if (src.a <= 0f)
                {
                    continue;
                }
                Color dst = m_pixels[y * canvasWidth + x];
                if (isErase)
                {
                    // Erasing scales alpha down and keeps the colour: alpha 1 clears the pixel,
                    // and 0.5 applied twice leaves 0.25.
                    dst.a *= 1f - src.a;
                    m_pixels[y * canvasWidth + x] = dst;
                }
                else
                {
                    // Over-blending a stamp of alpha 0.5 onto a cleared pixel gives RGB at half
                    // the source's and, from the next line, alpha 0.5.
                    Color blended = src * src.a + dst * (1f - src.a);
                    // This replaces the alpha from the line above with src.a + dst.a * (1 -
                    // src.a).
                    blended.a = src.a + dst.a * (1f - src.a);
                    m_pixels[y * canvasWidth + x] = blended;
                }
            }
        }
    }

    // The canvas pixels go to the RenderTexture that the mesh shows.
    void Apply()
    {
        // The whole buffer is uploaded and blitted after every stroke segment or stamp, so the
        // cost grows with the canvas size, not with the brush.
        m_canvasTex.SetPixels32(m_pixels);
        m_canvasTex.Apply();
        Graphics.Blit(m_canvasTex, renderTexture);
    }
}
