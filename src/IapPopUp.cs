using System;
using UnityEngine;

/// <summary>
/// The in-app purchase pop-up (Resources "IapPopUp"). Offers the packs by UnlockManager's product ids; a paid
/// answer saves the unlock and tells the page. Opened by a scene lock, it also offers a rewarded video for that scene.
/// </summary>
public class IapPopUp : MonoBehaviour
{
    public enum IapShopType
    {
        Full_Decora,
        Full_Level,
        Full_Version,
    }

    // Set by GamePageManager.ShowSceneLock: the locked scene's id, and what runs once it is unlocked.
    public string sceneLockId;
    public Action onSceneUnlocked;

    /// <summary>A buy button: the argument is an IapShopType.</summary>
    public void OnClickBuy(int shopType)
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
        IapShopType type = (IapShopType)shopType;
        string productId = type == IapShopType.Full_Decora ? UnlockManager.all_decoration
            : type == IapShopType.Full_Level ? UnlockManager.all_level : UnlockManager.full_version;
        PluginManager.Instance.Purchase(productId, paid => { if (paid) OnPaid(type); });
    }

    void OnPaid(IapShopType type)
    {
        if (type == IapShopType.Full_Decora) UnlockManager.instance.SaveUnlockAllContent();
        else if (type == IapShopType.Full_Level) UnlockManager.instance.SaveUnlockAllLevel();
        else UnlockManager.instance.SaveUnlockFullVersion();
        if (type != IapShopType.Full_Level) Messenger.DispatchEvent(GameManager.EVENT_UNLOCK_CONTENT);
        if (type != IapShopType.Full_Decora) Messenger.DispatchEvent(GameManager.EVENT_UNLOCK_LEVEL);
        OnUnlocked();
    }

    /// <summary>The scene lock's video button: a rewarded video unlocks the scene for 24 hours.</summary>
    public void OnClickVideo()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
        PluginManager.Instance.adsPlugin.ShowRewardedVideo(rewarded =>
        {
            if (!rewarded) return;
            UnlockManager.instance.SaveMapSceneUnlocked(sceneLockId);
            OnUnlocked();
        });
    }

    /// <summary>Closing a scene lock that is still locked leaves the scene for the map.</summary>
    public void Close()
    {
        if (!string.IsNullOrEmpty(sceneLockId) && Loading.current == null)
        {
            Loading ld = Instantiate(Resources.Load<Loading>("Loading"));
            ld.nextScene = "MapScene";
        }
        Destroy(gameObject);
    }

    // A scene lock stays open until its own scene is unlocked; the shop closes on any purchase.
    void OnUnlocked()
    {
        if (!string.IsNullOrEmpty(sceneLockId))
        {
            if (!UnlockManager.instance.GetMapSceneUnlockStatus(sceneLockId)) return;
            sceneLockId = null;
            onSceneUnlocked();
        }
        Destroy(gameObject);
    }
}
