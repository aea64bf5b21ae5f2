using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The making-scene UI that owns the Next button. A step shows the button (ShowNextBtn, or Messenger
/// "EVENT_SHOW_NEXT_BTN" from StepBase.showNextButton); pressing it hides it and dispatches
/// "EVENT_CLICK_NEXT_BTN", which runs the queued actions of the enabled steps. Wired in Awake/OnEnable/OnDisable,
/// because subclasses declare their own Start and Update.
/// </summary>
public class GameUIController : MonoBehaviour
{
    public Button nextBtn;

    void Awake()
    {
        if (nextBtn != null)
        {
            nextBtn.onClick.AddListener(OnClickNext);
            nextBtn.gameObject.SetActive(false);
        }
    }

    void OnEnable()
    {
        Messenger.AddListener("EVENT_SHOW_NEXT_BTN", ShowNextBtn);
    }

    void OnDisable()
    {
        Messenger.RemoveListener("EVENT_SHOW_NEXT_BTN", ShowNextBtn);
    }

    public void ShowNextBtn()
    {
        nextBtn.gameObject.SetActive(true);
    }

    void OnClickNext()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
        nextBtn.gameObject.SetActive(false);
        Messenger.DispatchEvent("EVENT_CLICK_NEXT_BTN");
    }
}
