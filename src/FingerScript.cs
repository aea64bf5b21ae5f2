/*
 * Animates a pointing-hand hint. Each instance swaps sprite frames every half second and may hide
 * itself three seconds after Start, while static helpers loop a DOTween path on a finger
 * Transform. Each helper kills that Transform's tweens first, so a new call replaces the old loop.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class FingerScript : MonoBehaviour
{

 
    public Material Mat;
    public Sprite[] fingers;
    public Sprite clickEffect;
    public SpriteRenderer ClickEffectRender;
    public SpriteRenderer m_Render;
    private float INTERVAL = 0.5f;
    private float m_DeltaTime = 0.0f;
    private int m_Count = 0;
    public bool IsHide = false;
    // Use this for initialization
    void Start()
    {
        m_Render.material = Mat;
        StartCoroutine(StarHideFinger());
    }
    // Update is called once per frame
    void Update()
    {
        m_DeltaTime += Time.deltaTime;
        // An empty fingers array leaves the sprite unchanged. Taking m_Count modulo the length
        // wraps the frames, so three frames cycle 0, 1, 2, 0.
        if (fingers.Length > 0 && (m_DeltaTime > INTERVAL))
        {
            m_Render.sprite = fingers[m_Count % fingers.Length];
            m_DeltaTime = 0;
            m_Count++;
        }
    }

  
    public static void doJumpFinger(Transform finger, Vector3 startPost, Vector3 endPost, float time = 1.4f)
    {
        Vector3 startPos = new Vector3(startPost.x, startPost.y, finger.position.z);
        Vector3 endPos = new Vector3(endPost.x, endPost.y, finger.position.z);
        DOTween.Kill(finger.transform);
        finger.position = startPos;
        finger.gameObject.SetActive(true);
        // Each loop shows the finger and jumps once to endPos over time seconds with jump power 2.
        // It then hides the finger, snaps it back and waits 2 s, so the default cycle is 3.4 s,
        // repeated forever.
        Sequence s = DOTween.Sequence();
       
        s.AppendCallback(() =>
        {
            finger.GetComponentInChildren<SpriteRenderer>().enabled = true;
        }).Append(finger.DOJump(endPos, 2, 1, time).SetEase(Ease.Linear)).AppendCallback(() =>
        {
            finger.GetComponentInChildren<SpriteRenderer>().enabled = false;
            finger.position = startPos;
        }).AppendInterval(2f).SetId(finger).SetLoops(-1);
    }

    public static void doUpdownFinger(Transform finger, Vector3 pos)
    {
        DOTween.Kill(finger.transform);
        finger.GetComponentInChildren<SpriteRenderer>().enabled = true;
        Vector3 startPos = new Vector3(pos.x, pos.y, finger.position.z);
        finger.position = startPos;
        finger.gameObject.SetActive(true);
        Sequence s = DOTween.Sequence();
        // Both targets are fixed now from startPos: up 0.2 over 0.5 s, then back down over 0.5 s,
        // a one-second loop repeated forever.
        s.Append(finger.DOMove(finger.position + new Vector3(0f, 0.2f, 0f), 0.5f).SetEase(Ease.Linear)).Append(finger.DOMove(finger.position, 0.5f).SetEase(Ease.Linear)).SetId(finger).SetLoops(-1);
    }


    public static void HideFinger()
    {
        GameObject finger = GameObject.Find("finger");
        if (finger != null)
        {
            DOTween.Kill(finger.transform);
            finger.gameObject.SetActive(false);
        }
    }


    IEnumerator StarHideFinger()
    {
        if (IsHide)
        {
            // IsHide is read only once, when Start runs, so setting it later has no effect.
            yield return new WaitForSeconds(3.0f);
            transform.gameObject.SetActive(false);

        }
    }

}
