using UnityEngine;

/// <summary>Static helpers and extension methods.</summary>
public static class Extension
{
    /// <summary>The index among its siblings of the first one named like go.</summary>
    public static int GetIndexInParent(this GameObject go)
    {
        return DisplayGameObjects.GetIndexInParent(go);
    }

    /// <summary>The rect in screen pixels that rt covers as cam shows it; on an overlay canvas the camera plays no part.</summary>
    public static Rect RectTransformToScreenSpace(RectTransform rt, Camera cam)
    {
        Canvas canvas = rt.GetComponentInParent<Canvas>();
        if (canvas != null && canvas.renderMode == RenderMode.ScreenSpaceOverlay)
            cam = null;
        Vector3[] corners = new Vector3[4];
        rt.GetWorldCorners(corners);
        Vector2 a = RectTransformUtility.WorldToScreenPoint(cam, corners[0]);
        Vector2 b = RectTransformUtility.WorldToScreenPoint(cam, corners[2]);
        return new Rect(Mathf.Min(a.x, b.x), Mathf.Min(a.y, b.y), Mathf.Abs(b.x - a.x), Mathf.Abs(b.y - a.y));
    }

    /// <summary>A random point around center: x within [minX, maxX] and y within [minY, maxY] of it.</summary>
    public static Vector3 RandomRectArea(Vector3 center, float minX, float maxX, float minY, float maxY)
    {
        return center + new Vector3(Random.Range(minX, maxX), Random.Range(minY, maxY), 0);
    }
}
