/*
 * Fires the UnityEvent assigned in the inspector when a tap lands on this object's collider; drag
 * and release do nothing.
 */
using UnityEngine;
using UnityEngine.Events;

public class ClickableSlot : MonoBehaviour, IColliderEvent
{
    public UnityEvent OnClick;
    public void OnPointDown(Vector3 mouseScreenPos)
    {
        OnClick.Invoke();
    }
    public void OnPointDragHandler(Vector3 mouseScreenPos)
    {
    }
    public void OnPointUpHandler()
    {
    }
}
