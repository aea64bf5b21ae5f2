using System;
using UnityEngine;

/// <summary>
/// Tap-to-eat on a food item that carries an erasing RenderTexturePainter. While enabled and enableEat, each tap
/// bites (erases the painter's pen) at the tap point; when a bite leaves no more than eatDonePercent of the food,
/// onEateDone fires. A tap that takes nothing (off the food, or on an eaten one) does not count.
/// </summary>
public class TapEat : MonoBehaviour
{
    public bool enableEat;
    public float eatDonePercent = 0.1f;

    public event Action onEateDone;

    RenderTexturePainter m_painter;

    void Awake()
    {
        m_painter = GetComponent<RenderTexturePainter>();
    }

    void Update()
    {
        if (!enableEat || !Input.GetMouseButtonDown(0) || InputUtil.CheckMouseOnUI())
        {
            return;
        }
        float before = m_painter.GetPaintedRate();
        m_painter.Drawing(Input.mousePosition);
        m_painter.EndDraw();
        float left = m_painter.GetPaintedRate();
        if (left >= before)
        {
            return;
        }
        Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        pos.z = 0;
        Messenger.DispatchEvent<Vector3>(GameIndicatior.EVENT_SHOW_EAT_PARTICLE, pos);
        if (left <= eatDonePercent && onEateDone != null)
        {
            onEateDone();
        }
    }

    /// <summary>Wipes what is left of the item, so an eaten item shows no crumbs.</summary>
    public void ClearPainter()
    {
        m_painter.ClearCanvas();
    }
}
