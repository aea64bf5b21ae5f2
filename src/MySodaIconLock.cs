/*
 * Every frame, turns input on or off for each ToolIconButton under this object according to
 * UnlockManager's unlock status, so locked icons ignore touches. Flags choose the target: a
 * TouchEvent on the child at toucheventIndex, and/or a BoxCollider2D on the button itself or on
 * the child at Box2Dindex.
 */
using UnityEngine;

public class MySodaIconLock : MonoBehaviour {

    ToolIconButton[] LockToolButton;
    public bool ISBox2D;
    public bool touchevent;
    public BoxCollider2D[] Mybox2DSet;
    public int Box2Dindex;
    public int toucheventIndex;
    void Start()
    {
        // The buttons are collected once at start and only active ones are found, so buttons added
        // or activated later are not managed.
        LockToolButton = GetComponentsInChildren<ToolIconButton>();
    }
	// Update is called once per frame
	void Update () {
        if (touchevent)
        {
            foreach(ToolIconButton touchbtn in LockToolButton)
            {
                touchbtn.transform.GetChild(toucheventIndex).GetComponent<TouchEvent>().enabled=UnlockManager.instance.GetSideIconUnlockStatus(touchbtn);
            }
        
        }

        if (ISBox2D)
        {
            // A Box2Dindex of -1 means the collider sits on the button itself rather than on a
            // child.
            if (Box2Dindex == -1)
            {
                foreach (ToolIconButton touchbtn in LockToolButton)
                {
                    touchbtn.transform.GetComponent<BoxCollider2D>().enabled = UnlockManager.instance.GetSideIconUnlockStatus(touchbtn);
                }
            }
            if (Box2Dindex != -1)
            {
                foreach (ToolIconButton touchbtn in LockToolButton)
                {
                    touchbtn.transform.GetChild(Box2Dindex).GetComponent<BoxCollider2D>().enabled = UnlockManager.instance.GetSideIconUnlockStatus(touchbtn);
                }
            }
        }
     
	}
}
