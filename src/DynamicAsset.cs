using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Puts the image file named by url (a path under StreamingAssets, ".png" included) on the SpriteRenderer or UI Image
/// of its object: when url is set, on LoadSprite(), and at Start while enabled. The sprite is named after the file.
/// </summary>
public class DynamicAsset : MonoBehaviour
{
    [SerializeField]
    string m_url;
    public UnityEvent onInited = new UnityEvent();
    bool m_loaded;

    public string url
    {
        get { return m_url; }
        set
        {
            m_url = value;
            LoadSprite();
        }
    }

    void Start()
    {
        if (!m_loaded) LoadSprite();
    }

    public void LoadSprite()
    {
        if (string.IsNullOrEmpty(m_url))
        {
            return;
        }
        string path = Path.Combine(Application.streamingAssetsPath, m_url);
        m_loaded = true;
        Texture2D tex = new Texture2D(4, 4);
        if (File.Exists(path))
        {
            tex.LoadImage(File.ReadAllBytes(path));
        }
        tex.name = Path.GetFileName(m_url);
        Sprite sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
        sprite.name = tex.name;

        SpriteRenderer sr = GetComponent<SpriteRenderer>();
        if (sr)
        {
            sr.sprite = sprite;
        }
        Image img = GetComponent<Image>();
        if (img)
        {
            img.sprite = sprite;
        }
        onInited.Invoke();
    }
}
