// Stand-in for the Unity engine (UnityEngine): Mesh, MeshFilter and the renderers (state and bounds only; nothing is drawn).
namespace UnityEngine
{
    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public int[] triangles { get; set; } = new int[0];

        // Recomputed from the vertices on each read, as Unity does when vertices are assigned.
        public Bounds bounds
        {
            get
            {
                if (vertices.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);
                Vector3 min = vertices[0], max = vertices[0];
                foreach (var v in vertices)
                {
                    min = new Vector3(Mathf.Min(min.x, v.x), Mathf.Min(min.y, v.y), Mathf.Min(min.z, v.z));
                    max = new Vector3(Mathf.Max(max.x, v.x), Mathf.Max(max.y, v.y), Mathf.Max(max.z, v.z));
                }
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
        public Mesh mesh { get { return sharedMesh ?? (sharedMesh = new Mesh()); } set { sharedMesh = value; } }
    }

    public class Renderer : Component
    {
        [System.NonSerialized] bool instanced;

        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public Material[] sharedMaterials { get; set; } = new Material[1];

        public Material sharedMaterial
        {
            get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
            set { sharedMaterials = new[] { value }; instanced = false; }
        }

        // The first read gives this renderer its own copy of the shared material, as Unity does.
        public Material material
        {
            get
            {
                if (!instanced)
                {
                    Material shared = sharedMaterial;
                    var copy = shared != null ? new Material(shared) : new Material(Shader.Find("Sprites/Default"));
                    copy.name = (shared != null ? shared.name : "Default") + " (Instance)";
                    sharedMaterials = new[] { copy };
                    instanced = true;
                }
                return sharedMaterial;
            }
            set { sharedMaterial = value; }
        }

        public Material[] materials { get { return sharedMaterials; } set { sharedMaterials = value; } }

        // World bounds of local bounds, moved by the transform's position and scaled by its lossyScale (rotation ignored).
        internal Bounds ToWorld(Bounds local)
        {
            Vector3 scale = transform.lossyScale;
            Vector3 size = Vector3.Scale(local.size, scale);
            return new Bounds(transform.position + Vector3.Scale(local.center, scale), new Vector3(Mathf.Abs(size.x), Mathf.Abs(size.y), Mathf.Abs(size.z)));
        }

        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class MeshRenderer : Renderer
    {
        public override Bounds bounds
        {
            get
            {
                var filter = GetComponent<MeshFilter>();
                return filter != null && filter.sharedMesh != null ? ToWorld(filter.sharedMesh.bounds) : base.bounds;
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        Vector2 m_size;

        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
        public SpriteDrawMode drawMode { get; set; }

        // In Simple mode the size follows the sprite; in Sliced or Tiled mode it is the one set.
        public Vector2 size
        {
            get { return drawMode == SpriteDrawMode.Simple && sprite != null ? (Vector2)sprite.bounds.size : m_size; }
            set { m_size = value; }
        }

        public override Bounds bounds
        {
            get { return sprite != null ? ToWorld(sprite.bounds) : base.bounds; }
        }
    }
}
