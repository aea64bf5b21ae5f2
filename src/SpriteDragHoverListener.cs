/*
 * Turns drag positions into hover and drop callbacks against a list of target colliders. Start
 * hooks the SpriteDrag on the same object so that picking it up raises OnPickEvent, and copies the
 * inspector targets into a runtime list. OnHover, OnHoverOut and OnDrop take the colliders under
 * the dragged object and match them against that list. The current target is tracked in
 * _hoveringCollider, so each hover is reported as an enter, a repeat within the same target, or an
 * exit.
 */
using System;
using DG.Tweening;
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// A concrete subclass, so that Unity can serialize a UnityEvent with a GameObject argument and
/// show it in the inspector.
/// </summary>
[Serializable]
public class UnityEventExt1 : UnityEngine.Events.UnityEvent<GameObject>
{

}

[Serializable]
public class UnityEventExt2 : UnityEngine.Events.UnityEvent<GameObject,GameObject>
{

}

public class SpriteDragHoverListener : MonoBehaviour
{
    [Serializable]
    public class HoveCallBack
    {
		public UnityEventExt1 OnDrop = new UnityEventExt1();
		//在Hover中，监听Hover物件和被Hover物件
		public UnityEventExt2 OnHoverInEvent = new UnityEventExt2();
		//离开Hover时，监听Hover物件
		public UnityEventExt1 OnHoverOutEvent = new UnityEventExt1();
		public UnityEventExt1 OnPickEvent = new UnityEventExt1();
		public UnityEventExt1 OnDropEvent = new UnityEventExt1();
		public UnityEventExt2 OnHoverEnterEvent = new UnityEventExt2();
        public UnityEventExt2 OnHoverExitEvent = new UnityEventExt2();
        public UnityEventExt2 OnDropInEvent = new UnityEventExt2();
		public UnityEventExt1 OnDropOutEvent = new UnityEventExt1();
    }

    public HoveCallBack callBack = new HoveCallBack();

    /// <summary>
    /// Inspector targets, copied once in Start; later changes go through addSpecifiedTarget and
    /// removeSpecifiedTarget.
    /// </summary>
    public Collider2D[] specifiedTargets = new Collider2D[0];

    protected List<Collider2D> _specifiedTargets = new List<Collider2D>();
    protected GameObject tool;
    protected bool _isInTargetArea;
    protected Collider2D _hoveringCollider;
    protected int removedSpecifiedTargetCount = 0;

    public int RemovedSpecifiedTargetCount
    {
        get
        {
            return removedSpecifiedTargetCount;
        }
    }

    // Use this for initialization
    void Start()
    {
        tool = gameObject;
        // A SpriteDrag must be on this GameObject, or the subscription fails with a null
        // reference.
        SpriteDrag sd = GetComponent<SpriteDrag>();
        sd.OnBeginDragAction += (obj) =>
		{
			callBack.OnPickEvent.Invoke(obj.gameObject);
        }; 
        foreach (var item in specifiedTargets)
        {
            _specifiedTargets.Add(item);
        }
    }
    public void addSpecifiedTarget(Collider2D target)
    {
        _specifiedTargets.Add(target);
    }
    public void removeSpecifiedTarget(GameObject obj)
    {
        Collider2D _target = obj.GetComponent<Collider2D>();
        if (_target)
        {
            _specifiedTargets.Remove(_target);
            // Counted only when the object has a Collider2D, even if that collider was not in the
            // list.
            removedSpecifiedTargetCount++;
        }
    }
    public void removeSpecifiedTarget(Collider2D target)
    {
        _specifiedTargets.Remove(target);
        // Counted whether or not the target was in the list; List.Remove removes only one
        // occurrence.
        removedSpecifiedTargetCount++;
    }
    public int specifiedTargetCount()
    {
        return _specifiedTargets.Count;
    }
    protected void OnHover(Collider2D[] cols)
    {
        // The OnDrop callback fires on every hover call, not only on release.
        onTouchMove(cols);
		callBack.OnDrop.Invoke(tool);
    }
    protected void OnHover(GameObject go)
    {
    }
    protected void OnDrop(GameObject go)
    {
    }
    private void onTouchMove(Collider2D[] cols)
    {
        Collider2D col = null;
        // The first collider in the array that is a target wins, so the order of cols decides
        // between overlapping targets.
        foreach (var itemCol in cols)
        {
            if (isSpecifiedTarget(itemCol))
            {
                col = itemCol;
                break;
            }
        }
        // If no target is under the object, nothing fires and _hoveringCollider keeps its old
        // value until OnHoverOut or OnDrop.
        if (col)
        {
            if (_hoveringCollider == null)
            {
                _hoveringCollider = col;
                callBack.OnHoverEnterEvent.Invoke(tool, col.gameObject);
                Debug.Log("OnHoverEnterEvent");
            }
            else if (_hoveringCollider == col)
            {
                callBack.OnHoverInEvent.Invoke(tool, col.gameObject);
            }
            else
            {
                _hoveringCollider = col;
                callBack.OnHoverEnterEvent.Invoke(tool, col.gameObject);
                Debug.Log("OnHoverEnterEvent");
            }
        }
    }
    protected void OnHoverOut()
    {
        // With a tracked target, this reports an exit and clears it; otherwise it reports a plain
        // hover-out.
        if (_hoveringCollider != null)
        {
			callBack.OnHoverExitEvent.Invoke(tool, _hoveringCollider.gameObject);
			_hoveringCollider = null; 
            Debug.Log("OnHoverExitEvent");
        }
        else
        {
			callBack.OnHoverOutEvent.Invoke(tool);
        }
    }
    protected void OnDrop(Collider2D[] cols)
    {
        // Hover state is cleared first, and OnDropEvent fires for every drop before the target
        // check.
        _isInTargetArea = false;
        _hoveringCollider = null;
		callBack.OnDropEvent.Invoke(tool);
        foreach (var col in cols)
        {
            if (isSpecifiedTarget(col))
            {
				callBack.OnDropInEvent.Invoke(tool, col.gameObject);
                Debug.Log("OnDropInEvent");
                return;
            }
        }
        // No specified target under the drop, whether or not other colliders are there.
        callBack.OnDropOutEvent.Invoke(tool);
        Debug.Log("OnDropOutEvent");
    }


    protected bool isSpecifiedTarget(Collider2D col)
    {

        bool isSpecifiedTarget = false;
        foreach (var item in _specifiedTargets)
        {
            if (col == item)
            {
                isSpecifiedTarget = true;
                break;
            }
        }
        return isSpecifiedTarget;
    }
}
