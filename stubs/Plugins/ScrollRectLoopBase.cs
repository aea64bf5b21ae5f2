// Stand-in for the loop scroll view plugin (ScrollRectLoopBase): a ScrollRect whose drag can be re-based mid-drag.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ScrollRectLoopBase : ScrollRect
{
    // The drag goes on from the pointer's current place.
    protected void UpdateDragStartPosition(PointerEventData eventData)
        => RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, eventData.position, eventData.pressEventCamera, out m_PointerStartLocalCursor);

    // The drag goes on from the content at this place.
    protected void UpdateContentAnchoredPosition(Vector2 position)
    {
        m_ContentStartPosition = position;
        content.anchoredPosition = position;
    }

    protected Vector2 getPointerStartLocalCursor() => m_PointerStartLocalCursor;
}
