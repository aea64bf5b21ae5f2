// Stand-in for the Unity engine (UnityEngine): Physics2D queries, RaycastHit2D, and the per-frame input, body motion, trigger and OnMouse messages.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public Transform transform => collider != null ? collider.transform : null;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    /// <summary>
    /// Queries see the enabled colliders of active objects (those of a body with simulated false excepted), triggers
    /// included, sorted by z (nearest the camera first).
    /// </summary>
    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        static readonly Vector2 defaultGravity = new Vector2(0f, -9.81f);
        public static Vector2 gravity { get; set; } = defaultGravity;

        public static Collider2D OverlapPoint(Vector2 point, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
            => OverlapPointAll(point, layerMask, minDepth, maxDepth).FirstOrDefault();

        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
            => Live().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && c.transform.position.z >= minDepth
                                 && c.transform.position.z <= maxDepth && c.OverlapPoint(point))
                     .OrderBy(c => c.transform.position.z).ToArray();

        // The game casts with a zero direction only, which asks for the colliders at the origin; so does this stand-in.
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
            => OverlapPointAll(origin, layerMask, minDepth, maxDepth).Select(c => new RaycastHit2D { collider = c, point = origin }).ToArray();

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
            => RaycastAll(origin, direction, distance, layerMask, minDepth, maxDepth).FirstOrDefault();

        static IEnumerable<Collider2D> Live() => Object.FindObjectsOfType<Collider2D>()
            .Where(c => c.enabled && (c.attachedRigidbody == null || c.attachedRigidbody.simulated));

        // ---- frame hook ----
        static readonly Dictionary<(int, int), (Collider2D a, Collider2D b)> touching = new Dictionary<(int, int), (Collider2D, Collider2D)>();
        static GameObject pressed;

#pragma warning disable CA2255
        [System.Runtime.CompilerServices.ModuleInitializer]
#pragma warning restore CA2255
        internal static void Hook()
        {
            Player.BeforeUpdate += Frame;
            Player.OnReset += () =>
            {
                Input.Reset(); Screen.Reset();
                touching.Clear(); pressed = null; gravity = defaultGravity;
            };
        }

        static void Frame()
        {
            Input.Frame();
            float dt = Time.deltaTime;
            foreach (var body in Object.FindObjectsOfType<Rigidbody2D>())
            {
                if (!body.simulated || body.isKinematic) continue;
                body.velocity += gravity * body.gravityScale * dt;
                body.transform.position += (Vector3)(body.velocity * dt);
                body.transform.Rotate(new Vector3(0f, 0f, body.angularVelocity * dt), Space.World);
            }
            Triggers();
            MouseMessages();
        }

        // A pair of colliders on different bodies (at least one) touches while their bounds overlap in x and y. With no
        // collisions here, solid colliders are reported through the trigger messages too.
        static void Triggers()
        {
            var live = Live().Select(c => (c, body: c.attachedRigidbody, box: c.bounds)).ToArray();
            var now = new Dictionary<(int, int), (Collider2D a, Collider2D b)>();
            for (int i = 0; i < live.Length; i++)
                for (int j = i + 1; j < live.Length; j++)
                {
                    var (a, ra, p) = live[i];
                    var (b, rb, q) = live[j];
                    if ((ra == null && rb == null) || ReferenceEquals(ra, rb)) continue;
                    if (p.min.x <= q.max.x && p.max.x >= q.min.x && p.min.y <= q.max.y && p.max.y >= q.min.y)
                        now[(a.GetInstanceID(), b.GetInstanceID())] = (a, b);
                }
            foreach (var kv in touching.ToArray())
                if (!now.ContainsKey(kv.Key)) Send(kv.Value.a, kv.Value.b, "OnTriggerExit2D");
            foreach (var kv in now)
                if (!touching.ContainsKey(kv.Key)) Send(kv.Value.a, kv.Value.b, "OnTriggerEnter2D");
            touching.Clear();
            foreach (var kv in now) touching[kv.Key] = kv.Value;
        }

        static void Send(Collider2D a, Collider2D b, string message)
        {
            Player.Deliver(a.gameObject, message, b);
            Player.Deliver(b.gameObject, message, a);
        }

        // OnMouseDown to the object of the nearest collider under the mouse; OnMouseDrag while held; OnMouseUp (and
        // OnMouseUpAsButton when still over it) on release, to that same object.
        static void MouseMessages()
        {
            if (Input.GetMouseButtonDown(0))
            {
                pressed = UnderMouse();
                if (pressed != null) Player.Deliver(pressed, "OnMouseDown", null);
            }
            else if (pressed != null && Input.GetMouseButton(0)) Player.Deliver(pressed, "OnMouseDrag", null);
            else if (pressed != null && Input.GetMouseButtonUp(0))
            {
                Player.Deliver(pressed, "OnMouseUp", null);
                if (UnderMouse() == pressed) Player.Deliver(pressed, "OnMouseUpAsButton", null);
                pressed = null;
            }
        }

        static GameObject UnderMouse()
        {
            var cam = Camera.main;
            return cam == null ? null : OverlapPoint(cam.ScreenToWorldPoint(Input.mousePosition))?.gameObject;
        }
    }
}
