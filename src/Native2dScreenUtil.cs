using UnityEngine;

/// <summary>
/// The visible screen size in world units, as the main (orthographic) camera shows it.
/// </summary>
public static class Native2dScreenUtil
{
    public static float GetScreenHeight()
    {
        return Camera.main.orthographicSize * 2f;
    }

    public static float GetScreenWidth()
    {
        return GetScreenHeight() * Screen.width / Screen.height;
    }
}
