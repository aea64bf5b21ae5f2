/*
 * Preloads images, sprites and asset bundles from Resources or StreamingAssets into static caches
 * keyed by path or sprite name, then starts the background music once every listed asset has been
 * handled. StartPreLoad launches one LoadAsset coroutine per entry in preLoadTextures, and they
 * all run at once. Each coroutine bumps a shared counter when it finishes, whether it loaded or
 * failed, and the one that brings the counter up to the total calls PreLoadComplete. Because the
 * caches are static, every instance shares them, and they last until any instance's OnDestroy
 * frees their contents and empties them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class BasePageManager : MonoBehaviour
{

    /// <summary>
    /// Static, so every page reads the same cache, and OnDestroy on any instance empties it for all
    /// of them.
    /// </summary>
    public static Dictionary<string, Sprite> cacheSprite = new Dictionary<string, Sprite>();
    public static Dictionary<string, Texture2D> cacheTexture2D = new Dictionary<string, Texture2D>();
    public static Dictionary<string, AssetBundle> assetbundles = new Dictionary<string, AssetBundle>();
    public static Dictionary<string,object> sharedData = new Dictionary<string, object>();

    public AudioClip bgMusic;

	/// <summary>
	/// Assets to preload; AddPreloadAssets must run before StartPreLoad, because StartPreLoad reads
	/// the length into m_loadTotal.
	/// </summary>
	public Asset[] preLoadTextures;
    public enum AssetType
    {
        Sprite,
        Texture2D,
        Sprites,
        AssetBundle,
    }
    public enum AssetPath
    {
        StreamingAssets,
        Resources,
    }

    [System.Serializable]
    public class Asset
    {
        public string path;
        public AssetPath folder;
        public AssetType type;
        public bool readable;
        public SpriteMeshType meshType = SpriteMeshType.Tight;
        public Vector2 pivot = Vector2.one * 0.5f;
        public string description;
    }
    /// <summary>
    /// Count of finished loads, shared by all the concurrent LoadAsset coroutines, and the total it
    /// is compared against.
    /// </summary>
    int m_loadIndex;
    int m_loadTotal;
    public virtual void StartPreLoad()
    {
        // With nothing to load, completion fires at once instead of waiting for coroutines that
        // never start.
        if (preLoadTextures != null && preLoadTextures.Length > 0)
        {
            m_loadTotal = preLoadTextures.Length;
            foreach (var item in preLoadTextures)
            {
                StartCoroutine(LoadAsset(item));
            }
        }
        else
        {
            PreLoadComplete();
        }
    }


    public void AddPreloadAssets(List<Asset> assets)
    {
        // The passed list is extended in place, so its own items come first and the existing
        // entries follow; for example, [a,b] with existing [x] gives [a,b,x].
        assets.AddRange(preLoadTextures);
        preLoadTextures = assets.ToArray();
    }


    string streamingAssetPath
    {
        get
        {
            string path = string.Empty;
            path = Application.streamingAssetsPath + "/";
            return path;
        }
    }
    IEnumerator LoadAsset(Asset asset)
    {
        // Resources loads finish immediately, but the coroutine still waits for two frame ends
        // before counting the asset. An AssetBundle entry here matches no case and is counted
        // without anything being loaded.
        if (asset.folder == AssetPath.Resources)
        {
            switch (asset.type)
            {
                case AssetType.Texture2D:
                    cacheTexture2D[asset.path] = Resources.Load<Texture2D>(asset.path);
                    yield return new WaitForEndOfFrame();
                    yield return new WaitForEndOfFrame(); break;
                case AssetType.Sprite:
                    cacheSprite[asset.path] = Resources.Load<Sprite>(asset.path);
                    yield return new WaitForEndOfFrame();
                    yield return new WaitForEndOfFrame(); break;
                case AssetType.Sprites:

                    // Each sliced sprite is cached under its own name, not the asset path, so
                    // sprites with the same name from different sheets overwrite each other.
                    Sprite[] sprites = Resources.LoadAll<Sprite>(asset.path);
                    yield return new WaitForEndOfFrame();
                    for (int i = 0; i < sprites.Length; i++)
                    {
                        cacheSprite[sprites[i].name] = sprites[i];
                    }
                    yield return new WaitForEndOfFrame();
                    break;
            }
            m_loadIndex++;
        }
        else
        {
            WWW www = new WWW(streamingAssetPath + asset.path);
            yield return www;
            // Failures are printed and still counted, so one missing file does not hold back
            // completion.
            if (www.error == null || www.error.Length == 0)
            {
                switch (asset.type)
                {
                    case AssetType.Texture2D:
                    case AssetType.Sprite:
                        Texture2D tex = null;
                        // A readable texture keeps a CPU-side copy of its pixels; otherwise only
                        // the GPU copy exists.
                        if (asset.readable)
                        {
                            tex = www.texture;
                        }
                        else
                        {
                            tex = www.textureNonReadable;
                        }
                        tex.wrapMode = TextureWrapMode.Clamp;
                        tex.filterMode = FilterMode.Bilinear;
                        cacheTexture2D[asset.path] = tex;
                        if (asset.type == AssetType.Sprite)
                        {
                            // A Sprite entry also leaves its texture under the same path in
                            // cacheTexture2D. The sprite covers the whole texture at 100 pixels
                            // per unit.
                            cacheSprite[asset.path] = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), asset.pivot, 100, 0, asset.meshType);
                        }
                        break;


                    case AssetType.AssetBundle:
                        assetbundles[asset.path] = www.assetBundle;
                        break;
                }
            }
            else
            {
                print(www.error);
            }
            www.Dispose();
            m_loadIndex++;
        }
        // Only the coroutine whose increment reaches the total gets here; with three assets, that
        // is whichever finishes third. It waits 0.1 seconds before completing.
        if (m_loadIndex == m_loadTotal)
        {
            yield return new WaitForSeconds(0.1f);
            PreLoadComplete();
        }
    }

    protected virtual void PreLoadComplete()
    {
        if (bgMusic)
        {
            AudioManager.Instance.PlayBgMusic(bgMusic, true);
        }
    }

    protected virtual void OnDestroy()
    {
        foreach (var item in cacheSprite.Values)
        {
            if(item!=null)
            {
                // Only sprites that span their whole texture are destroyed, such as those made by
                // Sprite.Create above; sprites cut from a sheet by LoadAll are skipped.
                if (item.textureRect.width == item.texture.width)
                {
                    if (item.textureRect.height == item.texture.height)
                    {
                        DestroyImmediate(item);
                    }
                }
            }
        }

        foreach (var item in cacheTexture2D.Values)
        {
            if (item != null)
            {
                DestroyImmediate(item);
            }
        }

        foreach (var item in assetbundles.Values)
        {
            if (item != null)
            {
                // Unload(true) also destroys the objects already loaded from the bundle.
                item.Unload(true);
            }
        }

        cacheSprite.Clear();
        cacheTexture2D.Clear();
        assetbundles.Clear();
    }
}
