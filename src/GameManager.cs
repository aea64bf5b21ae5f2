/*
 * Acts as a lazily created, process-wide store of "hot slots" and other session state. Each slot
 * key is tied to a JSON record in PlayerPrefs holding a resource path, a slash-joined scene path
 * and the scene paths of things to hide. These records are loaded back when the instance is built.
 * The FillHotSlot overloads turn Transforms into those paths and save them. FillTextures and
 * FillPartTextures later resolve the saved paths against the children of an Armature's "slots"
 * object. They load textures into SpriteRenderers or SpriteMeshes and disable the renderers listed
 * to hide. Party indices, DIY fan choices, event names and one saved GameObject are kept alongside
 * and cleared by ResetAll.
 */
using Bone2D;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager
{
    #region single
    private static GameManager m_Instance;
    /// <summary>
    /// The constructor is private, so this getter is the only way to get an instance; it builds it
    /// on first access, which also reads every slot key from PlayerPrefs.
    /// </summary>
    public static GameManager Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = new GameManager();
            }
            return m_Instance;
        }
    }
    #endregion

    #region hot fill
    /// <summary>
    /// Holds exactly the keys of the five key arrays, because only the constructor adds entries;
    /// lookups with any other key are logged or ignored by the methods below.
    /// </summary>
    private Dictionary<string, HotSlot> m_HotSlots;
    /// <summary>
    /// 热缓冲
    /// </summary>
    private GameManager()
    {
        m_HotSlots = new Dictionary<string, HotSlot>();
        for (int i = 0; i < stageKeys.Length; i++)
        {
            AddSlot(stageKeys[i]);
        }
        for (int i = 0; i < tattooKeys.Length; i++)
        {
            AddSlot(tattooKeys[i]);
        }
        for (int i = 0; i < dressKeys.Length; i++)
        {
            AddSlot(dressKeys[i]);
        }
        for (int i = 0; i < commonKeys.Length; i++)
        {
            AddSlot(commonKeys[i]);
        }
        for (int i = 0; i < makeupKeys.Length; i++)
        {
            AddSlot(makeupKeys[i]);
        }
    }
    /// <summary>
    /// Scene background and light slots; FillTextures applies this group first, then tattoo,
    /// makeup, dress and common, which differs from the order used when the slots are registered.
    /// </summary>
    public static readonly string[] stageKeys = new string[]{
        "backWall","floor","smallLight",
        "bigLight",
        "tBigLight",
        "bigLightL",
        "bigLightR",
        "tBigLightL",
        "tBigLightR",
    };
    public static readonly string[] tattooKeys = new string[]{
         "tattoo1_1",
         "tattoo1_2",
         "tattoo1_3",
         "tattoo2_1",
         "tattoo2_2",
         "tattoo2_3",
         "tattoo3_1",
         "tattoo3_2",
         "tattoo3_3",
         "tattoo4_1",
         "tattoo4_2",
         "tattoo4_3",
         "tattoo1_1_d",
         "tattoo1_2_d",
         "tattoo1_3_d",
         "tattoo2_1_d",
         "tattoo2_2_d",
         "tattoo2_3_d",
         "tattoo3_1_d",
         "tattoo3_2_d",
         "tattoo3_3_d",
         "tattoo4_1_d",
         "tattoo4_2_d",
         "tattoo4_3_d",
    };
    public static readonly string[] dressKeys = new string[]{
        "cloth_body","cloth_top_arm_l",
        "cloth_arm_r","cloth_arm_l",
        "cloth_top_forearm_l","cloth_top_forearm_r",
        "jeans_hip",
        "jeans_leg_l","jeans_leg_r",
        "jeans_foreleg_l","jeans_foreleg_r",
        "socks_hip",
        "socks_leg_l","socks_leg_r",
        "socks_foreleg_l","socks_foreleg_r",
        "socks_foot_l","socks_foot_r",
        "shoes_l","shoes_r",
        "shoes_lS","shoes_rS",
        "shoes_l_foreleg","shoes_r_foreleg",
        "bracelet_l","bracelet_r",
        "cloth",
        "cloth_r",
        "cloth_l",
        "hip_0",
        "leg_l_0",
        "leg_r_0",
    };
    public static readonly string[] commonKeys = new string[] { "hair", "hair_blow", "face", "hair_h", "necklace", "earring","hairblow" };
    public static readonly string[] makeupKeys = new string[] { "brow", "blusher", "eyeline", "eyeshadow1", "eyeshadow2", "eyelash", "mouth_u", "mouth_d" };
    /// <summary>
    /// slot的二进制信息
    /// </summary>    
    public class HotSlot
    {
        /// <summary>
        /// slot名字
        /// </summary>
        public string slotName;
        /// <summary>
        /// 路径
        /// </summary>
        public string pathInScene;
        /// <summary>
        /// Relative resource path, appended to ResManager.streamingAssetPath for sprite slots or
        /// passed to ResManager for sprite-mesh slots.
        /// </summary>
        public string pathOfRes;
        /// <summary>
        /// 激活时需要隐藏的物体
        /// </summary>
        public List<string> hideThings;
        /// <summary>
        /// Chooses how FillPartTextures applies the slot; MeshRenderer has no case there, so such a
        /// slot finds no target and its hide list is not applied either.
        /// </summary>
        public enum SlotType
        {
            SpriteRenderer,
            MeshRenderer,
            SpriteMesh
        }
        /// <summary>
        /// A fresh slot has no scene path, so FillPartTextures skips it until FillWith is called.
        /// </summary>
        public HotSlot(string slotName)
        {
            this.slotName = slotName;
            slotType = SlotType.SpriteRenderer;
        }
        public bool active = true;
        public SlotType slotType;
        /// <summary>
        /// Stores the values and then serializes the public fields of this object with JsonUtility
        /// under the slot's own name, so the fill survives into the next construction of
        /// GameManager.
        /// </summary>
        public void FillWith(string url, string pathScene, SlotType st = SlotType.SpriteRenderer, List<string> hideThings = null)
        {
            this.pathInScene = pathScene;
            this.pathOfRes = url;
            this.hideThings = hideThings;
            this.slotType = st;
            var cacheJson = JsonUtility.ToJson(this);
            PlayerPrefs.SetString(slotName, cacheJson);
        }
        /// <summary>
        /// Deletes the saved record and empties the paths so FillPartTextures skips the slot;
        /// slotType is left as it was.
        /// </summary>
        public void Clear()
        {
            if (PlayerPrefs.HasKey(slotName))
            {
                PlayerPrefs.DeleteKey(slotName);
            }
            pathInScene = string.Empty;
            pathOfRes = string.Empty;
            hideThings = null;
        }
    }

    /// <summary>
    /// Restores a previously saved slot from its JSON if one exists, otherwise starts empty;
    /// Dictionary.Add throws if the same key appears twice across the key arrays.
    /// </summary>
    private void AddSlot(string key)
    {
        if (PlayerPrefs.HasKey(key))
        {
            var jsonStr = PlayerPrefs.GetString(key);
            var value = JsonUtility.FromJson<HotSlot>(jsonStr);
            m_HotSlots.Add(key, value);
        }
        else
        {
            m_HotSlots.Add(key, new HotSlot(key));
        }
    }

    /// <summary>
    /// Builds the full hierarchy path by recursing to the root, e.g. root "Role" &gt; "slots" &gt;
    /// "hair" gives "Role/slots/hair".
    /// </summary>
    private static string GetPathInScene(Transform t)
    {
        if (t.parent == null)
        {
            return t.name;
        }
        return GetPathInScene(t.parent) + "/" + t.name;
    }

    public void ClearHotSlot(string[] keys)
    {
        for (int i = 0; i < keys.Length; i++)
        {
            ClearHotSlot(keys[i]);
        }
    }

    /// <summary>
    /// 清掉某个键
    /// </summary>
    /// <param name="key"></param>
    public void ClearHotSlot(string key)
    {
        // Unknown keys are ignored silently here, while FillHotSlot logs an error for them.
        if (m_HotSlots.ContainsKey(key))
        {
            m_HotSlots[key].Clear();
        }
    }
    /// <summary>
    /// 填充数据
    /// </summary>
    /// <param name="key">缓存的slot值</param>
    /// <param name="url">资源路径</param>
    /// <param name="target">角色对象</param>
    /// <param name="st">slot类型</param>
    /// <param name="hideThings">要隐藏的物体列表</param>
    public void FillHotSlot(string key, string url, Transform target, HotSlot.SlotType st = HotSlot.SlotType.SpriteRenderer, List<Transform> hideThings = null)
    {
        // The target is stored by its full hierarchy path, not by reference, so it can be found
        // again on a different Armature instance later.
        var keyPath = GetPathInScene(target);
        FillHotSlot(key, url, keyPath, st, hideThings);
    }

    public void FillHotSlot(string key, string url, Transform target, HotSlot.SlotType st, Transform hideThings)
    {
        var keyPath = GetPathInScene(target);
        // Uses Unity's object-to-bool test, so a null or destroyed Transform means no hide list is
        // stored.
        if (hideThings)
        {
            FillHotSlot(key, url, keyPath, st, new List<Transform> { hideThings });
        }
        else
        {
            FillHotSlot(key, url, keyPath, st);
        }
    }

    /// <summary>
    /// Converts each hide Transform into its full hierarchy path; a null list stays null and is
    /// saved as such.
    /// </summary>
    public void FillHotSlot(string key, string url, string pathScene, HotSlot.SlotType st, List<Transform> hideThings)
    {
        List<string> thingNames = null;
        if (hideThings != null)
        {
            thingNames = new List<string>();
            for (int i = 0; i < hideThings.Count; i++)
            {
                var hide = hideThings[i];
                thingNames.Add(GetPathInScene(hide));
            }
        }
        FillHotSlot(key, url, pathScene, st, thingNames);
    }
    /// <summary>
    /// All public overloads end here, which is the only place a slot is changed and saved.
    /// </summary>
    private void FillHotSlot(string key, string url, string pathScene, HotSlot.SlotType st, List<string> hideThings = null)
    {
        if (m_HotSlots.ContainsKey(key))
        {
            var cache = m_HotSlots[key];
            cache.FillWith(url, pathScene, st, hideThings);
        }
        else
        {
            Debug.LogError("the hot slots dic not contains key:" + key);
        }
    }

    /// <summary>
    /// 注册Bone中被缓冲
    /// </summary>
    /// <param name="item"></param>
    private Dictionary<string, Transform> RegisterAnimation(Armature item)
    {
        // Maps "slots/<name>" to each direct child of any child named "slots"; when two children
        // share a name, the later one replaces the earlier one.
        Dictionary<string, Transform> targets = new Dictionary<string, Transform>();

        for (int i = 0; i < item.transform.childCount; i++)
        {
            var child = item.transform.GetChild(i);
            if (child.name == "slots")
            {
                for (int j = 0; j < child.childCount; j++)
                {
                    var target = child.GetChild(j);
                    var pathScene = "slots/" + target.name;
                    if (!targets.ContainsKey(pathScene))
                    {
                        targets.Add(pathScene, target);
                    }
                    else
                    {
                        targets[pathScene] = target;
                    }
                }
            }
        }
        return targets;
    }

    /// <summary>
    /// The path must contain "slots/": only the part after its first occurrence is kept. For
    /// example, "Role/slots/hair" becomes "hair". Each registered target's parent is then searched
    /// with Transform.Find, and the component of the first match is returned. An empty path or no
    /// match returns null.
    /// </summary>
    private T FindInTargets<T>(string path, Dictionary<string, Transform> targetDic) where T : Component
    {
        if (string.IsNullOrEmpty(path))
        {
            return null;
        }
        string[] split = path.Split(new string[] { "slots/" }, System.StringSplitOptions.None);
        var pathEnd = split[1];
        var keys = targetDic.Keys.ToList();
        for (int i = 0; i < keys.Count; i++)
        {
            var key = keys[i];
            var pair = targetDic[key];
            var item = pair.parent.Find(pathEnd);
            if (item != null)
            {
                return item.GetComponent<T>();
            }
        }
        return null;
    }

    /// <summary>
    /// Applies each listed slot in turn. Unknown keys are logged and skipped, and unfilled slots
    /// are skipped quietly.
    /// </summary>
    private IEnumerator FillPartTextures(string[] parts, Dictionary<string, Transform> targets)
    {
        for (int i = 0; i < parts.Length; i++)
        {
            Component item;
            if (!m_HotSlots.ContainsKey(parts[i]))
            {
                Debug.LogError("key not found:" + parts[i]);
                continue;
            }
            var slot = m_HotSlots[parts[i]];
            if (string.IsNullOrEmpty(slot.pathInScene))
            {
                continue;
            }
            item = null;
            switch (slot.slotType)
            {
                case HotSlot.SlotType.SpriteRenderer:
                    item = FindInTargets<SpriteRenderer>(slot.pathInScene, targets);
                    if (item)
                    {
                        // Yielding the nested coroutine makes this loop wait until the texture is
                        // loaded and assigned before moving to the next key.
                        yield return LoadTextureAndReplace(slot.pathOfRes, item as SpriteRenderer);
                    }

                    break;
                case HotSlot.SlotType.SpriteMesh:
                    // Activates the mesh object and loads the "ChangeSet" material. It then asks
                    // ResManager for the texture; the loop does not wait for that load. When it
                    // finishes, the callback applies the texture through the owning Armature,
                    // using the mesh object's name.
                    item = FindInTargets<SpriteMesh>(slot.pathInScene, targets);
                    if (item)
                    {
                        var mesh = item as SpriteMesh;
                        mesh.gameObject.SetActive(true);
                        var mat = Resources.Load<Material>("ChangeSet");
                        var armInItem = mesh.GetComponentInParent<Armature>();

                        ResManager.Instance.LoadAsset(new ResManager.Asset(slot.pathOfRes, ResManager.AssetType.Texture2D, ResManager.AssetPath.StreamingAssets, false), (ResManager.Asset t) =>
                        {
                            if (armInItem)
                            {
                                armInItem.ChangeSpriteMesh(item.name, t.texture, mat);
                            }
                        });
                    }
                    break;
            }

            // Things are hidden only when the slot's own target was found; a MeshRenderer is
            // preferred over a SpriteRenderer, and each path must also contain "slots/".
            if (item && slot.hideThings != null)
            {
                for (int n = 0; n < slot.hideThings.Count; n++)
                {
                    var mrenderer = FindInTargets<MeshRenderer>(slot.hideThings[n], targets);
                    var srenderer = FindInTargets<SpriteRenderer>(slot.hideThings[n], targets);
                    if (mrenderer)
                    {
                        mrenderer.enabled = false;
                    }
                    else if (srenderer)
                    {
                        srenderer.enabled = false;
                    }
                    else
                    {
                        Debug.LogError("can not find the thing to  hide: " + slot.hideThings[n]);
                    }
                }
            }
        }
        yield return null;
    }
    /// <summary>
    /// 填充某些键
    /// </summary>
    /// <param name="parts"></param>
    /// <param name="target"></param>
    /// <returns></returns>
    public IEnumerator FillPartTextures(string[] parts, Armature target)
    {
        // A null Armature ends the coroutine at once without touching any slot.
        if (target == null)
        {
            yield break;
        }
        //把目标内所有所有包含slot的物体都缓冲起来。
        var targetDic = RegisterAnimation(target);
        var targets = targetDic.Keys.ToList();

        yield return FillPartTextures(parts, targetDic);
    }


    /// <summary>
    /// 填充贴图
    /// </summary>
    /// <param name="target"></param>
    /// <returns></returns>
    public IEnumerator FillTextures(Armature target)
    {
        // Applies every slot group to one Armature in a fixed order, each group finishing its
        // sprite loads before the next begins.
        if (target == null)
        {
            yield break;
        }
        //把目标内所有所有包含slot的物体都缓冲起来。
        var targetDic = RegisterAnimation(target);
        var targets = targetDic.Keys.ToList();

        yield return FillPartTextures(stageKeys, targetDic);

        //贴纹身
        yield return FillPartTextures(tattooKeys, targetDic);

        //化妆
        yield return FillPartTextures(makeupKeys, targetDic);

        //贴胖次，袜子，鞋子
        yield return FillPartTextures(dressKeys, targetDic);

        //贴公共层
        yield return FillPartTextures(commonKeys, targetDic);

        yield return null;
    }
    /// <summary>
    /// 加载贴图并应用
    /// </summary>
    /// <param name="url"></param>
    /// <param name="sr"></param>
    /// <returns></returns>
    private IEnumerator LoadTextureAndReplace(string url, SpriteRenderer sr, System.Action<bool> callBack = null)
    {
        // The request URL is the streaming-assets root plus the slot's relative path.
        WWW www = new WWW(ResManager.streamingAssetPath + url);
        yield return www;
        // The previous sprite and its texture are destroyed only when the sprite is unpacked, has
        // a texture and is named "Object". Otherwise the sprite is just unassigned, so shared
        // assets are not destroyed.
        if (www.isDone)
        {
            if (sr.sprite && !sr.sprite.packed && sr.sprite.texture && CheckCanDestroySprite(sr.sprite) && sr.sprite.name == "Object")
            {
                UnityEngine.Object.DestroyImmediate(sr.sprite.texture, false);
                UnityEngine.Object.DestroyImmediate(sr.sprite, false);
            }
            else
            {
                sr.sprite = null;
            }
            if (www.error == null || www.error.Length == 0)
            {
                Texture2D tex = www.textureNonReadable;
                tex.wrapMode = TextureWrapMode.Repeat;
                // The sprite covers the whole texture, with a centred pivot and 100 pixels per
                // unit, so a 200×100 image becomes 2×1 world units.
                sr.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one * 0.5f, 100);
                // The texture is named after its URL, which lets it be identified later.
                tex.name = url;
                if (callBack != null)
                {
                    callBack(true);
                }
            }
            else
            {
                Debug.Log(www.error + " " + www.url);
                if (callBack != null)
                {
                    callBack(false);
                }
            }
        }
        www.Dispose();
    }
    /// <summary>
    /// Returns true for every sprite, so only the other conditions at the destroy check decide.
    /// </summary>
    private bool CheckCanDestroySprite(Sprite sp)
    {
        return true;
    }
    #endregion

    #region party
    /// <summary>
    /// Party selections are indices where -1 is the default, except table and sofa, which start at
    /// 1; ResetParty restores exactly these starting values.
    /// </summary>
    public int decoraIdx = -1;
    public int smallrugsIdx = -1;
    public int stationIdx = -1;
    public int tableIdx = 1;
    public int boardIdx = -1;
    public int cakesIdx = -1;
    public int lightingIdx = -1;
    public int sofaIdx = 1;
    public int carpetIdx = -1;
    public void ResetParty()
    {
        decoraIdx = -1;
        smallrugsIdx = -1;
        stationIdx = -1;
        tableIdx = 1;
        boardIdx = -1;
        cakesIdx = -1;
        lightingIdx = -1;
        sofaIdx = 1;
        carpetIdx = -1;
    }
    #endregion

    #region diy fan
    /// <summary>
    /// The style and colour choices for one customised fan, stored as strings.
    /// </summary>
    public class DIYFan
    {
        public string sectorStyle;
        public string keelStyle;
        public string sectorColor;
        public string keelColor;
        public string pendant;
    }
    /// <summary>
    /// 单个图案样式
    /// </summary>
    public List<DIYFan> diyFans = new List<DIYFan>();
    #endregion
    public const string EVENT_UNLOCK_CONTENT = "event_unlock_content";
    public const string EVENT_UNLOCK_LEVEL = "event_unlock_level";
    public const string EVENT_POPUP = "event_popup";


    /// <summary>
    /// Destroy takes effect at the end of the frame; the party indices and fan list are reset, but
    /// the hot slots are left untouched.
    /// </summary>
    public void ResetAll()
    {
        if (savedJasmine)
        {
            Object.Destroy(savedJasmine);
        }
        ResetParty();
        diyFans.Clear();
    }

    public GameObject savedJasmine;
}
