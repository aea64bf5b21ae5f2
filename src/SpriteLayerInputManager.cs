using System.Linq;
using UnityEngine;

/// <summary>
/// Sprite touch input: finds the sprite under a press (the collider of the highest sorting order) and sends
/// OnDown, OnMove, OnUp and, when released over the pressed sprite, OnClick with a TouchEvent to the pressed object
/// and its parents, where the steps declare those handlers.
/// </summary>
public class SpriteLayerInputManager : MonoBehaviour
{
    public class TouchEvent
    {
        public GameObject pressObject;
        public GameObject pointerOnObject;
        public Vector3 position;
    }

    private TouchEvent m_touch;
    private Vector3 m_lastPosition;

    void Update()
    {
        Camera cam = Camera.main;
        if (cam == null)
        {
            return;
        }
        Vector3 pos = cam.ScreenToWorldPoint(Input.mousePosition);
        if (Input.GetMouseButtonDown(0))
        {
            GameObject pressed = ObjectAt(pos);
            if (pressed == null)
            {
                return;
            }
            m_touch = new TouchEvent { pressObject = pressed, pointerOnObject = pressed, position = pos };
            m_lastPosition = Input.mousePosition;
            Send("OnDown");
        }
        else if (m_touch == null || m_touch.pressObject == null)
        {
            m_touch = null;
        }
        else if (Input.GetMouseButton(0))
        {
            if (Input.mousePosition != m_lastPosition)
            {
                m_lastPosition = Input.mousePosition;
                m_touch.pointerOnObject = ObjectAt(pos);
                m_touch.position = pos;
                Send("OnMove");
            }
        }
        else
        {
            m_touch.pointerOnObject = ObjectAt(pos);
            m_touch.position = pos;
            TouchEvent touch = m_touch;
            m_touch = null;
            Send("OnUp", touch);
            if (touch.pointerOnObject == touch.pressObject)
            {
                Send("OnClick", touch);
            }
        }
    }

    void Send(string message, TouchEvent touch = null)
    {
        touch = touch ?? m_touch;
        if (touch.pressObject != null)
        {
            touch.pressObject.SendMessageUpwards(message, touch, SendMessageOptions.DontRequireReceiver);
        }
    }

    static GameObject ObjectAt(Vector3 pos)
    {
        Collider2D col = Physics2D.OverlapPointAll(pos)
            .OrderByDescending(c => c.GetComponent<Renderer>() ? c.GetComponent<Renderer>().sortingOrder : 0)
            .FirstOrDefault();
        return col ? col.gameObject : null;
    }
}
