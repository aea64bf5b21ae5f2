using UnityEngine;

/// <summary>Base of the drag tools (foam, scribble, water, eraser, makeup).</summary>
public abstract class BaseTool : MonoBehaviour
{
    public enum LockType
    {
        Video,
    }

    public LockType lockType;
    public string id;
}
