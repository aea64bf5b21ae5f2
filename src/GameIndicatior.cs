/*
 * Shows tap and lean hints, a star burst and an eat burst in response to Messenger events. It
 * receives these events only while it is enabled. Each visual is loaded from Resources and
 * instantiated under this transform on its first use. Later events reuse that same instance by
 * reactivating and repositioning it. The public constants are the event names that senders
 * dispatch, as DrawSticker does with EVENT_HIDE_TAP.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GameIndicatior : MonoBehaviour
{
    //事件
    public const string EVENT_SHOW_EAT_PARTICLE = "EVENT_SHOW_EAT_PARTICLE";

    /// <summary>
    /// Payloads must match the registrations in OnEnable. The SHOW_TAP, SHOW_STAR and
    /// SHOW_EAT_PARTICLE events carry a Vector3 world position, SHOW_LEAN carries a Vector3 and a
    /// bool, and the HIDE events carry nothing.
    /// </summary>
    public const string EVENT_SHOW_STAR = "EVENT_SHOW_STAR";
    public const string EVENT_SHOW_TAP = "EVENT_SHOW_TAP";
    public const string EVENT_HIDE_TAP = "EVENT_HIDE_TAP";

    public const string EVENT_SHOW_LEAN = "EVENT_SHOW_LEAN";
    public const string EVENT_HIDE_LEAN = "EVENT_HIDE_LEAN";

    /// <summary>
    /// Each of these stays null until its first Show call creates the instance.
    /// </summary>
    private Transform tapIndicator = null;
    private Transform leanIndicator = null;
    private Particle2DUGUI starParticle = null;
    private ParticleSystem eatParticle = null;

    // Use this for initialization
    void Start()
    {
    }

    public void ShowTap(Vector3 worldPosition)
    {

        if (tapIndicator == null)
        {
            Transform prefab = Resources.Load<Transform>("TapIndicator");
            tapIndicator = Instantiate(prefab);
            tapIndicator.SetParent(transform);
            tapIndicator.position = worldPosition;
            // SetParent keeps the world scale by default, so the local scale is reset to one
            // afterwards.
            tapIndicator.localScale = Vector3.one;
        }
        else
        {
            tapIndicator.gameObject.SetActive(true);
            tapIndicator.position = worldPosition;
        }
    }

    public void HideTap()
    {
        if (tapIndicator != null)
        {
            tapIndicator.gameObject.SetActive(false);
        }
    }

    public void ShowLean(Vector3 worldPosition, bool directionRight = false)
    {
        if (leanIndicator == null)
        {
            Transform prefab = Resources.Load<Transform>("LeanIndicator");
            leanIndicator = Instantiate(prefab);
            leanIndicator.SetParent(transform);
            leanIndicator.position = worldPosition;
            leanIndicator.localScale = Vector3.one;
        }
        else
        {
            leanIndicator.gameObject.SetActive(true);
            leanIndicator.position = worldPosition;
        }

        // Starts at plus or minus 10 degrees and swings a relative 20 degrees back and forth. A
        // left lean therefore rocks between 10 and 30 degrees, and a right lean between -10 and
        // 10.
        var toRotation = (directionRight) ? new Vector3(0, 0, -10) : new Vector3(0, 0, 10);
        // Kills any earlier rotation tween first, because the tween is relative and a stacked loop
        // would add to it.
        leanIndicator.DOKill();
        leanIndicator.transform.localEulerAngles = toRotation;
        leanIndicator.transform.DOLocalRotate(new Vector3(0, 0, 20), 0.5f).SetRelative()
            .SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutQuad);

        var ls = leanIndicator.transform.localScale;
        // A negative x scale mirrors the hint for a right lean.
        ls.x = (directionRight == true) ? -1 : 1;
        leanIndicator.transform.localScale = ls;
    }

    public void HideLean()
    {
        if (leanIndicator != null)
        {
            // Stops the endless rotation loop before the hint is hidden.
            leanIndicator.DOKill();
            leanIndicator.gameObject.SetActive(false);
        }
    }

    private void ShowStar(Vector3 worldPosition)
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Magic zing", 1, 0);
        if (starParticle == null)
        {
            Particle2DUGUI prefab = Resources.Load<Particle2DUGUI>("UGUIStar");
            starParticle = Instantiate(prefab);
            starParticle.transform.SetParent(transform);
            starParticle.transform.position = worldPosition;
            starParticle.transform.localScale = Vector3.one;
        }
        else
        {
            starParticle.gameObject.SetActive(true);
            starParticle.transform.position = worldPosition;
        }

        starParticle.Play();
    }

    private void ShowEatParticle(Vector3 worldPosition){

        if (eatParticle == null)
        {
            ParticleSystem prefab = Resources.Load<ParticleSystem>("EatParticle");
            eatParticle = Instantiate(prefab);
            eatParticle.transform.SetParent(transform);
            eatParticle.transform.position = worldPosition;
            eatParticle.transform.localScale = Vector3.one;
        }
        else
        {
            // A burst that is still playing is left alone, so rapid events neither restart it nor
            // move it. On the first call the instance is created but Play is not called here.
            if(eatParticle.isPlaying){
                return;      
            }
            // Clear removes leftover particles before replaying.
            eatParticle.Clear();
            eatParticle.Play();
            eatParticle.transform.position = worldPosition;
        }
    }

    void OnEnable()
    {
        Messenger.AddListener<Vector3>(EVENT_SHOW_TAP, ShowTap);
        Messenger.AddListener(EVENT_HIDE_TAP, HideTap);
        Messenger.AddListener<Vector3, bool>(EVENT_SHOW_LEAN, ShowLean);
        Messenger.AddListener(EVENT_HIDE_LEAN, HideLean);

        Messenger.AddListener<Vector3>(EVENT_SHOW_STAR, ShowStar);
        Messenger.AddListener<Vector3>(EVENT_SHOW_EAT_PARTICLE, ShowEatParticle);
    }

    /// <summary>
    /// Removes the same listeners, with the same signatures, that OnEnable added, so a disabled
    /// indicator gets no events.
    /// </summary>
    void OnDisable()
    {
        Messenger.RemoveListener<Vector3>(EVENT_SHOW_TAP, ShowTap);
        Messenger.RemoveListener(EVENT_HIDE_TAP, HideTap);

        Messenger.RemoveListener<Vector3, bool>(EVENT_SHOW_LEAN, ShowLean);
        Messenger.RemoveListener(EVENT_HIDE_LEAN, HideLean);

        Messenger.RemoveListener<Vector3>(EVENT_SHOW_STAR, ShowStar);
        Messenger.RemoveListener<Vector3>(EVENT_SHOW_EAT_PARTICLE, ShowEatParticle);
    }
}
