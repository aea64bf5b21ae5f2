using UnityEngine;

/// <summary>The rate-the-app pop-up (Resources "RateUsPopUp"): rating records it and opens the store page.</summary>
public class RateUsPopUp : MonoBehaviour
{
    public void OnClickRate()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
        UnlockManager.instance.SaveRateused();
        Application.OpenURL(UnlockManager.downloadLink);
        Close();
    }

    public void Close()
    {
        Destroy(gameObject);
    }
}
