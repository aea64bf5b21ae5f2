using UnityEngine;

/// <summary>A lockable tool or decoration icon.</summary>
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

    public void Unlock()
    {
    }
}
