using UnityEngine;

/// <summary>
/// A lockable tool or decoration icon: shows its lock while UnlockManager says it is locked. Tapping the lock offers a
/// rewarded video, which unlocks the icon for 24 hours; a purchase unlocks it through the page's Unlock().
/// </summary>
public class ToolIconButton : MonoBehaviour
{
    public enum LockType
    {
        Video,
        Ads,
    }

    public string id;
    public LockType lockType;
    public IapPopUp.IapShopType iapShopType;
    public GameObject lockIcon;

    bool m_unlocked;

    void Start()
    {
        lockIcon.SetActive(!m_unlocked && !UnlockManager.instance.GetSideIconUnlockStatus(this));
    }

    public void OnClickLock()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
        PluginManager.Instance.adsPlugin.ShowRewardedVideo(rewarded =>
        {
            if (!rewarded) return;
            UnlockManager.instance.SaveSideIconUnlock(this);
            Unlock();
        });
    }

    public void Unlock()
    {
        m_unlocked = true;
        lockIcon.SetActive(false);
    }
}
