/*
 * Converts the painter's painted share into progress on every Drawing call, so the screen position
 * is not needed. On an erase canvas a painted share of 0.3 gives progress 0.7.
 */
using UnityEngine;

/// <summary>
/// 检查画布完成度：和 RenderTexturePainter 在同一物体上。擦除的画布量已擦掉的比例，涂画的画布量已画上的比例（0 到 1）。
/// </summary>
public class PaintCompleteChecker : MonoBehaviour
{
    RenderTexturePainter m_painter;

    public float Progress { get; private set; }

    void Awake()
    {
        m_painter = GetComponent<RenderTexturePainter>();
    }

    public void Drawing(Vector2 screenPos)
    {
        if (m_painter.isInited)
        {
            float rate = m_painter.GetPaintedRate();
            Progress = m_painter.isErase ? 1f - rate : rate;
        }
    }

    public void EndDraw()
    {
    }
}
