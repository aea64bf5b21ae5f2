using System;
using UnityEngine;

/// <summary>
/// Finger gestures anywhere on the screen, reported through the static handlers while enabled.
/// One finger moves (OnMove gets its delta in screen pixels) and its lift calls OnSingleTouchUp.
/// Two fingers move by the delta of their midpoint, rotate by the turn of the line between them
/// (OnRotate, degrees, counter-clockwise positive) and zoom by the change of their distance
/// (OnZoom, relative: 0.1 means 10% further apart).
/// </summary>
public class GlobalTouch : MonoBehaviour
{
    public static GlobalTouch Instance { get; private set; }

    public static Action<Vector2> OnMove;
    public static Action<float> OnRotate;
    public static Action<float> OnZoom;
    public static Action OnSingleTouchUp;

    bool m_enable;

    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        if (Instance == this)
            Instance = null;
    }

    public void SetEnable(bool enable)
    {
        m_enable = enable;
    }

    void Update()
    {
        if (!m_enable)
            return;

        if (Input.touchCount == 1)
        {
            Touch t = Input.GetTouch(0);
            if (t.phase == TouchPhase.Moved && OnMove != null)
                OnMove(t.deltaPosition);
            else if (t.phase == TouchPhase.Ended && OnSingleTouchUp != null)
                OnSingleTouchUp();
        }
        else if (Input.touchCount >= 2)
        {
            Touch a = Input.GetTouch(0);
            Touch b = Input.GetTouch(1);
            if (a.phase != TouchPhase.Moved && b.phase != TouchPhase.Moved)
                return;

            Vector2 before = (b.position - b.deltaPosition) - (a.position - a.deltaPosition);
            Vector2 now = b.position - a.position;
            if (before.magnitude > 0 && now.magnitude > 0)
            {
                float cross = before.x * now.y - before.y * now.x;
                float dot = before.x * now.x + before.y * now.y;
                if (OnRotate != null)
                    OnRotate(Mathf.Atan2(cross, dot) * Mathf.Rad2Deg);
                if (OnZoom != null)
                    OnZoom(now.magnitude / before.magnitude - 1);
            }
            if (OnMove != null)
                OnMove((a.deltaPosition + b.deltaPosition) / 2);
        }
    }
}
