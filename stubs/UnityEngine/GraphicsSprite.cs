// Stand-in for the Unity engine (UnityEngine): Sprite, a rectangle of a texture with a pivot and pixels per unit.
namespace UnityEngine
{
    public enum SpriteMeshType { FullRect = 0, Tight = 1 }
    public enum SpriteDrawMode { Simple = 0, Sliced = 1, Tiled = 2 }

    public class Sprite : Object
    {
        Vector2 normalizedPivot;

        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Rect textureRect { get { return rect; } }
        public float pixelsPerUnit { get; private set; }
        public bool packed { get { return false; } }
        // In pixels from the rect's bottom-left corner, as Unity gives it.
        public Vector2 pivot { get { return new Vector2(normalizedPivot.x * rect.width, normalizedPivot.y * rect.height); } }

        // Local bounds in world units: the rect's size over pixelsPerUnit, placed around the pivot.
        public Bounds bounds
        {
            get
            {
                var size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f);
                var center = new Vector3((0.5f - normalizedPivot.x) * size.x, (0.5f - normalizedPivot.y) * size.y, 0f);
                return new Bounds(center, size);
            }
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f, uint extrude = 0, SpriteMeshType meshType = SpriteMeshType.Tight)
        {
            return new Sprite { texture = texture, rect = rect, normalizedPivot = pivot, pixelsPerUnit = pixelsPerUnit };
        }
    }
}

// src names this namespace in a using directive (BoxDraw) and takes nothing from it; a namespace needs one type to exist.
namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object { }
}
