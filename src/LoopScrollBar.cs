/*
 * Builds an endless horizontal scroll list. When the content has moved by one child's share of its
 * width, the edge child moves to the other end. The content position then returns to zero, and a
 * flag tells the next drag to take its start point from there.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;

/// <summary>
/// 循环滚动列表
/// </summary>
public class LoopScrollBar : ScrollRectLoopBase
{
    /// <summary>
    /// Read once in Start, so children added later do not change the wrap distance.
    /// </summary>
    int _childCount;
    // Use this for initialization
    void Start()
    {
        _childCount = content.transform.childCount;

        onValueChanged.AddListener(OnValueChange);
    }

    bool _isLooped;
    Vector2 _startPos;
    Vector2 _startPointerPos;  //滑动开始的位置
    public override void OnDrag(PointerEventData eventData)
    {
        // After a wrap, the drag start and content position are reset so that the base scroll
        // logic measures from zero and the content does not jump back.
        if (_isLooped)
        {
            _isLooped = false;
            UpdateDragStartPosition(eventData);
            UpdateContentAnchoredPosition(Vector2.zero);
        }

        base.OnDrag(eventData);

    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        _isLooped = false;
        base.OnEndDrag(eventData);
    }
    public override void OnBeginDrag(PointerEventData eventData)
    {
        _startPos = Vector2.zero;
        _isLooped = false;
        if (content != null)
        {
            _startPos = content.anchoredPosition;
            _startPointerPos = getPointerStartLocalCursor();
        }
        base.OnBeginDrag(eventData);
    }

    void OnValueChange(Vector2 vec)
    {

        // The wrap distance is the content width divided by the child count, e.g. 4 children and
        // width 800 give 200.
        if (content.anchoredPosition.x >= (1.0f / _childCount) * content.rect.width)
        {
            content.transform.GetChild(_childCount - 1).SetAsFirstSibling();
            SetContentAnchoredPosition(Vector2.zero);
            _isLooped = true;
        }
        else if (content.anchoredPosition.x <= -1 * ((1.0f / _childCount) * content.rect.width))
        {
            content.transform.GetChild(0).SetAsLastSibling();
            SetContentAnchoredPosition(Vector2.zero);
            _isLooped = true;
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
