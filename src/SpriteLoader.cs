using UnityEngine;

/// <summary>Loads a sprite by its Resources path (no extension).</summary>
public static class SpriteLoader
{
    public static Sprite LoadSprite(string path)
    {
        return Resources.Load<Sprite>(path);
    }
}
