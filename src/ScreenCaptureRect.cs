/*
 * Captures a screen region of chosen objects as a Texture2D: Capture moves every target subtree
 * onto the ScreenShot layer, Test works out the pixel rect, CaptureCamera renders renderCamera
 * into a screen-sized RenderTexture and reads that rect, and then each target's layer is restored.
 * The rect comes either from two marker children of m_camereZone or from a box centred on this
 * transform's screen position. Test gives the result to every configured output sprite and
 * painter, and scales each output transform only once, tracked by m_scaledOutputs and scaleOnce.
 * CaculateTransparentPercent counts visible pixels in a capture against the first count stored for
 * a key.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[ExecuteInEditMode]
public class ScreenCaptureRect : MonoBehaviour 
{

	public Camera renderCamera;
	public Vector2 captureOffset = Vector2.zero;
	public Vector2 captureSize = new Vector2(0.5f, 0.5f);
	public GameObject m_camereZone;

	public string screenShotLayer = "ScreenShot";

    public RenderTexturePainter outPutPainter;
    public SpriteRenderer outPutSprite;

    public RenderTexturePainter[] outPutPainters;
    public SpriteRenderer[] outPutSprites;

    protected SpriteRenderer defaultRender;

	public Transform[] captureList;

	/// <summary>
	/// Start copies the inspector list here; AddCaptureTarget and ClearAllCaptureTarget then change
	/// only this working list.
	/// </summary>
	protected List<Transform> _captureList = new List<Transform>();

	/// <summary>
	/// Holds each target's original layer at the same index as _captureList; only the root's layer
	/// is saved, and the restore writes it to the whole subtree.
	/// </summary>
	protected List<int> _captureListLayer = new List<int>();

	/// <summary>
	/// The first visible-pixel count recorded for each key, which later calls use as the
	/// denominator.
	/// </summary>
	protected Dictionary<string, int> _alphaDic = new Dictionary<string, int>();

	void Start()
	{
		if (captureList != null)
		{
			_captureList = captureList.ToList();
		}
	}

	public void AddCaptureTarget(Transform target)
	{
		_captureList.Add(target);
	}

	public void ClearAllCaptureTarget()
    {
        // Clearing scaleOnce lets the next Test scale any output whose transform is not yet in
        // m_scaledOutputs.
        scaleOnce = false;
		_captureList.Clear();
	}

    bool scaleOnce = false;
    // Outputs already scaled to the screen, so a later capture into them does not scale them again.
    HashSet<Transform> m_scaledOutputs = new HashSet<Transform>();
	public Texture2D Capture()
	{
		if (_captureList.Count == 0)
		{
			return null;
		}

		_captureListLayer.Clear();

		for(int i=0; i<_captureList.Count; i++)
		{
			Transform item = _captureList[i];
			_captureListLayer.Add(item.gameObject.layer);
			setLayer(item, LayerMask.NameToLayer("ScreenShot"));
		}



		Texture2D tex = Test ();

		for(int i=0; i<_captureList.Count; i++)
		{
			Transform item = _captureList[i];

			setLayer(item, _captureListLayer[i]);
		}

		return tex;
	}



	/// <summary>
	/// The first call for a key stores its count and returns 1; if that count is 5000, a later
	/// capture with 2500 visible pixels returns 0.5, and a result above 1 is possible.
	/// </summary>
	public float CaculateTransparentPercent(string key)
	{
		Texture2D tex = Capture();

		Color[] pixels = tex.GetPixels();
		// The texture is only counted here unless an output shows it.
		if (!outPutSprite && !outPutPainter && !(outPutSprites?.Length > 0) && !(outPutPainters?.Length > 0))
		{
			Destroy(tex);
		}

		int alphaCnt = 0;

		for(int i=0; i<pixels.Length; i++)
		{
			Color color = pixels[i];

			if (color.a > 0.001f)
			{
				alphaCnt += 1;
			}
		}
		if (!_alphaDic.ContainsKey(key))
		{
			_alphaDic[key] = alphaCnt;
			Debug.Log("alphaCount: " + alphaCnt);
			return 1f;
		}
		Debug.Log("alphaCount: " + alphaCnt);



		return (float)alphaCnt / _alphaDic[key];
	}

	public void ClearTransparentPercent(string key)
	{
		_alphaDic.Remove(key);
	}

	public void ClearAllTransparentPercent()
	{
		_alphaDic.Clear();
		_alphaDic = new Dictionary<string, int>();
	}

	/// <summary>
	/// Applies the layer to the given transform and, recursively, to every descendant.
	/// </summary>
	private void setLayer(Transform parent, int index)
	{
		parent.gameObject.layer = index;

		for (int i = 0; i < parent.childCount; i++)
		{
			Transform child = parent.GetChild(i);

			child.gameObject.layer = index;

			setLayer(child, index);
		}
	}


	Texture2D Test()
	{
		// captureSize is scaled by 100 to get pixels, so the default (0.5, 0.5) gives a 50 by 50
		// box.
		Vector2 tSize = captureSize * 100;
		
		Rect rect = new Rect(0, 0, Screen.width, Screen.height);
		// Child 0 acts as the top-left corner and child 1 as the bottom-right, because screen Y
		// grows upward: vertex1 (100, 400) and vertex2 (300, 200) give x 100, y 200, width 200,
		// height 200.
		if (m_camereZone && m_camereZone.activeSelf)
		{
			Vector3 vertex1 = m_camereZone.transform.GetChild(0).position;
			Vector3 vertex2 = m_camereZone.transform.GetChild(1).position;
			vertex1 = renderCamera.WorldToScreenPoint(vertex1);
			vertex2 = renderCamera.WorldToScreenPoint(vertex2);
			rect.x = vertex1.x;
			rect.y = vertex2.y;
			rect.width = vertex2.x - vertex1.x;
			rect.height = vertex1.y - vertex2.y;
		}
		else
		{
			Vector3 pos = renderCamera.WorldToScreenPoint(transform.position);
			// With the transform at screen (400, 300), a 50 by 50 box and no offset, the rect is x
			// 375, y 275, 50 by 50.
			rect.x = pos.x - (tSize.x / 2f) + captureOffset.x;
			rect.y = pos.y - (tSize.y / 2f) + captureOffset.y;
			rect.size = tSize;
		}
		Texture2D captureTex = CaptureCamera(renderCamera, rect);

        if (outPutSprites != null) {
            // One sprite with a centre pivot and 100 pixels per unit is shared by every entry in
            // outPutSprites.
            Sprite s = Sprite.Create(captureTex, new Rect(0, 0, captureTex.width, captureTex.height), Vector2.one * 0.5f, 100, 0, SpriteMeshType.FullRect);
            foreach (SpriteRenderer sprite in outPutSprites) sprite.sprite = s;
            if (!scaleOnce)
            {
                foreach(SpriteRenderer sprite in outPutSprites) {
                    if (!m_scaledOutputs.Add(sprite.transform)) continue;
                    Vector3 sc = sprite.transform.localScale;
                    // Multiplies by the Native2dScreenUtil size times 100 over the screen's pixel
                    // size; for example, 19.2 and 1080 give a factor of 1920 / 1080, about 1.78.
                    sc.x *= (Native2dScreenUtil.GetScreenWidth() * 100f) / Screen.width;
                    sc.y *= (Native2dScreenUtil.GetScreenHeight() * 100f) / Screen.height;
                    sprite.transform.localScale = sc;
                }
            }
        }


        if (outPutSprite != null)
        {

            Sprite s = Sprite.Create(captureTex, new Rect(0, 0, captureTex.width, captureTex.height), Vector2.one * 0.5f, 100, 0, SpriteMeshType.FullRect);
            outPutSprite.sprite = s;

            if (!scaleOnce && m_scaledOutputs.Add(outPutSprite.transform))
                {
                    Vector3 sc = outPutSprite.transform.localScale;
                    sc.x *= (Native2dScreenUtil.GetScreenWidth() * 100f) / Screen.width;
                    sc.y *= (Native2dScreenUtil.GetScreenHeight() * 100f) / Screen.height;
                outPutSprite.transform.localScale = sc;
            }
        }


        if (outPutPainters != null)
        {
            
            foreach (RenderTexturePainter painter in outPutPainters) {
                painter.sourceTexture = captureTex;
                // The texture is always assigned, but the scale is applied only when scaleOnce is
                // false and this transform has never been scaled.
                if (scaleOnce || !m_scaledOutputs.Add(painter.transform)) continue;
                Vector3 sc = painter.transform.localScale;
                sc.x *= (Native2dScreenUtil.GetScreenWidth() * 100f) / Screen.width;
                sc.y *= (Native2dScreenUtil.GetScreenHeight() * 100f) / Screen.height;

                painter.transform.localScale = sc;
            }
        }

        if (outPutPainter != null)
        {
             outPutPainter.sourceTexture = captureTex;
             if (!scaleOnce && m_scaledOutputs.Add(outPutPainter.transform))
             {
                 Vector3 sc = outPutPainter.transform.localScale;
                 sc.x *= (Native2dScreenUtil.GetScreenWidth() * 100f) / Screen.width;
                 sc.y *= (Native2dScreenUtil.GetScreenHeight() * 100f) / Screen.height;

                 outPutPainter.transform.localScale = sc;
            }
            
           
        }

        // Later captures skip all scaling until ClearAllCaptureTarget runs again.
        scaleOnce = true;

        return captureTex;
        
	}


	Texture2D CaptureCamera(Camera camera, Rect rect)
	{
		// 创建一个RenderTexture对象  
		Rect camRect = new Rect();

		camRect.size = new Vector2(Screen.width, Screen.height);

		RenderTexture rt = new RenderTexture((int)camRect.width, (int)camRect.height, 0);   
		// 临时设置相关相机的targetTexture为rt, 并手动渲染相关相机  
		Graphics.SetRenderTarget(rt);

		// The target is cleared to fully transparent, so pixels that the camera does not draw keep
		// alpha 0 and are left out of CaculateTransparentPercent's count.
		GL.Clear(true, true, new Color(1, 1, 1, 0));
		RenderTexture.active = null;

		// The camera renders into rt only for this call, and its targetTexture is set back to null
		// after the read.
		camera.targetTexture = rt;  
		camera.Render();  
		//ps：-- 我们创建了一个RenderTexture对象   
		//--- 为了不影响整个游戏的显示，我们enderTexture.active临时设置当前激活的RenderTexture。  
		RenderTexture.active = rt;  
		//-------------------------------------------------------------------------------------  
		//最后，将相关相机的targetTexture设置回null, 如果不设置回来，此相机会一直将图渲染到RenderTexture上。  
		//ps：我们创建了Texture2D对象，设置其大小, 然后调用ReadPixels函数,该函数可以读取当前被激活的RenderTexture上指定坐标及大小的图像到Texture2D上。  
		Texture2D tex = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGBA32, false);  
		// ReadPixels copies the given rect from the active RenderTexture, which is rt at this
		// point, into the new texture's origin.
		tex.ReadPixels(rect, 0, 0, false);
		tex.Compress(false);
		tex.Apply();
		camera.targetTexture = null;  
		//ps: 注意这一句，因为下面要将RenderTexture.active设置回null  
		RenderTexture.active = null;     
		// rt is created fresh on every capture, so it is destroyed at once after the pixels are
		// read.
		GameObject.DestroyImmediate(rt); 
		//释放缓冲。  
		return tex; 
	}

	Texture2D Capture(Rect rect)
	{

        // Reads from whatever render target is active at call time, without rendering a camera
        // first.
        Texture2D tex = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGBA32, false);
		tex.ReadPixels(rect, 0, 0, false);
		tex.Apply();

		return tex;
	}

}
