/*
 * Forwards a tap reported through IColliderEvent to whatever delegate is set in OnClick, along
 * with its screen position; drag and release do nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ClickWrapper : MonoBehaviour,IColliderEvent
{

    public System.Action<UnityEngine.Vector3> OnClick;////Uses to notice the ClickedBase instance that this instance has been cllicked.
    public void OnPointDown(Vector3 mouseScreenPos)
    {
        if(OnClick!=null)
            OnClick.Invoke(mouseScreenPos);
    }
    public void OnPointDragHandler(Vector3 mouseScreenPos)
    {

    }
    public void OnPointUpHandler()
    {
    }
}
