/*
 * Relays Unity EventSystem pointer down, up and drag events on this object to three assignable
 * parameterless actions, discarding the event data.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TouchEvent : MonoBehaviour ,IPointerDownHandler, IPointerUpHandler, IDragHandler
{
    /// <summary>
    /// Each action may be left null, and the matching handler then does nothing.
    /// </summary>
    public System.Action touchDown;
    public System.Action touchUp;
    public System.Action touchdrag;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (touchDown != null)
            touchDown();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (touchUp != null)
            touchUp();
    }

    public void OnDrag(PointerEventData eventData)
    {
        // Drag events arrive repeatedly while the pointer moves, so this can fire many times
        // between down and up.
        if (touchdrag != null)
            touchdrag();
    }

}
