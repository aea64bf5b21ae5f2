/*
 * Fills an Asset's texture from a Resources folder or from the StreamingAssets folder through a
 * WWW request, then calls the optional callback within the same LoadAsset call. Instance creates
 * one shared manager on its first read and gives it back on every later read.
 */
using System;
using UnityEngine;

/// <summary>Loads assets from StreamingAssets or Resources by path.</summary>
public class ResManager
{
    static ResManager m_instance;
    public static ResManager Instance
    {
        get
        {
            if (m_instance == null) m_instance = new ResManager();
            return m_instance;
        }
    }

    public static string streamingAssetPath
    {
        // The trailing slash lets asset.path be a plain relative name, so "ui/a.png" becomes the
        // StreamingAssets path plus "/ui/a.png".
        get { return Application.streamingAssetsPath + "/"; }
    }

    public enum AssetType
    {
        Texture2D,
    }

    public enum AssetPath
    {
        StreamingAssets,
        Resources,
    }

    public class Asset
    {
        public string path;
        public AssetType type;
        public AssetPath folder;
        public bool readable;
        public Texture2D texture;

        public Asset(string path, AssetType type, AssetPath folder, bool readable)
        {
            this.path = path;
            this.type = type;
            this.folder = folder;
            this.readable = readable;
        }
    }

    public void LoadAsset(Asset asset, Action<Asset> onLoaded)
    {
        if (asset.folder == AssetPath.Resources)
        {
            asset.texture = Resources.Load<Texture2D>(asset.path);
        }
        else
        {
            WWW www = new WWW(streamingAssetPath + asset.path);
            // When readable is set, the texture's pixels can be read by scripts; otherwise
            // textureNonReadable is used, which keeps no readable pixel copy.
            asset.texture = asset.readable ? www.texture : www.textureNonReadable;
        }
        if (onLoaded != null) onLoaded(asset);
    }
}
