using UnityEngine;

/// <summary>The in-app purchase pop-up (Resources "IapPopUp").</summary>
public class IapPopUp : MonoBehaviour
{
    public enum IapShopType
    {
        Full_Decora,
        Full_Level,
    }
}
