using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Input helpers. The draw tools ignore a tap that lands on the UI.
/// </summary>
public static class InputUtil
{
    /// <summary>True while the pointer (the first touch, or the mouse) is over a UI element.</summary>
    public static bool CheckMouseOnUI()
    {
        EventSystem es = EventSystem.current;
        if (es == null)
        {
            return false;
        }
        if (Input.touchCount > 0)
        {
            return es.IsPointerOverGameObject(Input.GetTouch(0).fingerId);
        }
        return es.IsPointerOverGameObject();
    }
}
