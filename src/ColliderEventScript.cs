/*
 * Sends mouse or single-touch presses to the first 2D collider under the pointer that has an
 * IColliderEvent component, unless the press starts over a UI element. Update picks that target
 * once, on the press frame. It then calls OnPointDragHandler on the same target every frame the
 * button is held, and OnPointUpHandler on release. m_isDown stops a held button from counting as a
 * new press.
 */
using UnityEngine;
using System;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ColliderEventScript : MonoBehaviour {



    bool m_isDown;
    bool m_isDragging;

    Vector3 m_mousePressPosition;
    Vector3 m_currentPosition;
    float m_dragMoveDamp;
    Vector3 m_dragOffset;

    /// <summary>
    /// 射线检测的Layer
    /// </summary>
    [Tooltip("射线检测的Layer")]
    public LayerMask dragRayCastMask = -1;
    public LayerMask dropRayCastMask = -1;


    Collider2D m_currentDragCollider;
    Nullable<Vector3> m_cachePosition;


    string m_sortLayerName;


    /// <summary>
    /// 如果为null，则使用mainCamera.
    /// </summary>
    [Tooltip("如果为null，则使用mainCamera.")]
    public Camera rayCastCamera;

    [Header("uiRaycaster")]
    /// <summary>
    /// 判断是否在ugui
    /// </summary>
    [Tooltip("判断是否在ugui")]
    public GraphicRaycaster uiRaycaster;
    public bool checkUGUIClick = true;

    IColliderEvent eventScript;

    // Use this for initialization
    void Start()
    {

        // With no camera assigned, the camera tagged MainCamera is used; the raycast in Update
        // needs it to map the screen point into the world.
        if (!rayCastCamera)
        {
            rayCastCamera = Camera.main;
        }

        // When nothing is assigned, the scene needs an object named exactly Canvas that carries a
        // GraphicRaycaster.
        if (uiRaycaster == null)
        {
            uiRaycaster = GameObject.Find("Canvas").GetComponent<GraphicRaycaster>();
        }

    }


    // Update is called once per frame
    void Update()
    {

        if (!this.isActiveAndEnabled) return;

        
        // With two or more touches the frame is skipped entirely, so pinches never reach any
        // collider.
        if (Input.touchCount >= 2) return;

        if (Input.GetMouseButtonDown(0))
        {
            if (!m_isDown)
            {
                m_isDown = true;
                eventScript = null;
                if (checkUGUIClick && CheckMouseOnUGUI())
                {
                    return;
                }
                // A zero-length cast from the world point returns every collider in
                // dragRayCastMask that contains the point. Only the first hit with an
                // IColliderEvent gets OnPointDown; the rest are skipped.
                var hitList = Physics2D.RaycastAll(rayCastCamera.ScreenToWorldPoint(Input.mousePosition), Vector2.zero, 0, dragRayCastMask);
                if (hitList != null && hitList.Length > 0)
                {
                    foreach (var h in hitList)
                    {
                        eventScript = h.collider.GetComponent<IColliderEvent>();
                        if (eventScript != null)
                        {
                            eventScript.OnPointDown(Input.mousePosition);
                            break;
                        }
                    }

                }

            }

        }
        else if (m_isDown && Input.GetMouseButton(0))
        {
            if (eventScript != null)
            {
                eventScript.OnPointDragHandler(Input.mousePosition);
            }

        }
        else if (m_isDown && !Input.GetMouseButton(0))
        {
            m_isDown = false;

            if (eventScript != null)
            {
                eventScript.OnPointUpHandler();
            }

        }

    }



    bool CheckMouseOnUGUI()
    {
        if (EventSystem.current != null)
        {
            if (Input.touchSupported)
            {
                if (Input.touchCount > 0)
                {
                    for (int i = 0; i < Input.touchCount; i++)
                    {
                        // Each touch has its own finger id, so every active touch is tested and
                        // one over the UI is enough.
                        if (EventSystem.current.IsPointerOverGameObject(Input.GetTouch(i).fingerId))
                        {
                            return true;
                        }
                    }
                    return false;
                }

            }

            // With no touches, the default pointer, the mouse, is tested; with no EventSystem,
            // nothing counts as UI.
            return EventSystem.current.IsPointerOverGameObject();
        }

        return false;
    }

}
