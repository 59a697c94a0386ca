// Stand-in for the Unity engine (not rebuilt): 2D physics without a solver. Each fixed step a body moves by its
// velocity, and colliders that overlap by their bounds raise OnTriggerEnter2D/Stay2D/Exit2D (one of them a trigger)
// or OnCollisionEnter2D/Stay2D/Exit2D, where at least one of the two has a Rigidbody2D, as in Unity. Nothing pushes back.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Step must run each fixed step: it moves non-static bodies, tests every pair of enabled
    /// colliders by axis-aligned bounds, and checks each pair against the last step's touching set
    /// to choose Enter, Stay or Exit.
    /// </summary>
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public RigidbodyType2D bodyType { get; set; }
        /// <summary>
        /// Kept only: Step moves bodies by velocity alone, so Dynamic bodies do not fall as they
        /// would in Unity.
        /// </summary>
        public float gravityScale { get; set; } = 1f;
        public bool isKinematic { get => bodyType == RigidbodyType2D.Kinematic; set => bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        public Vector2 position { get => transform.position; set => transform.position = new Vector3(value.x, value.y, transform.position.z); }
        /// <summary>
        /// Moves at once; Unity applies MovePosition during the next physics step.
        /// </summary>
        public void MovePosition(Vector2 p) => position = p;
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
        internal abstract Vector2 LocalSize { get; }
        internal virtual Vector2 LocalCenter => offset;
        public Bounds bounds
        {
            get
            {
                var s = transform.lossyScale;
                var c = transform.TransformPoint(LocalCenter);
                // The size ignores rotation, so a rotated collider keeps its unrotated box, unlike
                // Unity's bounds.
                return new Bounds(new Vector3(c.x, c.y, 0), new Vector3(Mathf.Abs(LocalSize.x * s.x), Mathf.Abs(LocalSize.y * s.y), 0));
            }
        }
        public bool IsTouching(Collider2D other) => Physics2D.Overlap(this, other);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        internal override Vector2 LocalSize => size;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
        /// <summary>
        /// Overlap tests use the square around the circle, so corners can touch where Unity's
        /// circles would not.
        /// </summary>
        internal override Vector2 LocalSize => new Vector2(radius * 2, radius * 2);
    }

    /// <summary>Overlaps by the bounds of its paths.</summary>
    public class PolygonCollider2D : Collider2D
    {
        readonly List<Vector2[]> paths = new List<Vector2[]> { new Vector2[0] };
        public int pathCount { get => paths.Count; set { while (paths.Count < value) paths.Add(new Vector2[0]); while (paths.Count > value) paths.RemoveAt(paths.Count - 1); } }
        public Vector2[] points { get => paths[0]; set => paths[0] = value; }
        public void SetPath(int index, List<Vector2> path) { pathCount = Mathf.Max(pathCount, index + 1); paths[index] = path.ToArray(); }
        public Vector2[] GetPath(int index) => paths[index];
        Vector2 Min => paths.SelectMany(p => p).Aggregate(new Vector2(float.MaxValue, float.MaxValue), (a, b) => new Vector2(Mathf.Min(a.x, b.x), Mathf.Min(a.y, b.y)));
        Vector2 Max => paths.SelectMany(p => p).Aggregate(new Vector2(float.MinValue, float.MinValue), (a, b) => new Vector2(Mathf.Max(a.x, b.x), Mathf.Max(a.y, b.y)));
        bool Empty => !paths.Any(p => p.Length > 0);
        internal override Vector2 LocalSize => Empty ? Vector2.zero : Max - Min;
        internal override Vector2 LocalCenter => offset + (Empty ? Vector2.zero : (Min + Max) / 2);
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
        public Rigidbody2D rigidbody => collider.attachedRigidbody;
    }

    public static class Physics2D
    {
        static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        internal static bool Overlap(Collider2D a, Collider2D b)
        {
            Bounds x = a.bounds, y = b.bounds;
            return x.min.x <= y.max.x && x.max.x >= y.min.x && x.min.y <= y.max.y && x.max.y >= y.min.y;
        }

        internal static void Reset() => touching.Clear();

        internal static void Step()
        {
            float dt = Time.deltaTime;
            foreach (var body in Engine.FindObjects(typeof(Rigidbody2D), false).Cast<Rigidbody2D>())
                if (body.bodyType != RigidbodyType2D.Static) body.transform.position += (Vector3)(body.velocity * dt);
            foreach (var body in Engine.FindObjects(typeof(Rigidbody), false).Cast<Rigidbody>()) body.Simulate(dt);

            var colliders = Engine.FindObjects(typeof(Collider2D), false).Cast<Collider2D>().Where(c => c.enabled).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    var ra = a.attachedRigidbody; var rb = b.attachedRigidbody;
                    if ((ra == null && rb == null) || (ra != null && ra == rb) || !Overlap(a, b)) continue;
                    now.Add((a, b));
                    Send(a, b, touching.Contains((a, b)) ? "Stay2D" : "Enter2D");
                }
            foreach (var pair in touching.Where(p => !now.Contains(p)).ToList()) Send(pair.Item1, pair.Item2, "Exit2D");
            touching.Clear();
            touching.UnionWith(now);
        }

        static void Send(Collider2D a, Collider2D b, string when)
        {
            bool trigger = a.isTrigger || b.isTrigger;
            Notify(a, b, trigger, when);
            Notify(b, a, trigger, when);
        }

        static void Notify(Collider2D self, Collider2D other, bool trigger, string when)
        {
            if (!self || !self.gameObject.activeInHierarchy) return;
            object arg = trigger ? (object)other : new Collision2D { collider = other, otherCollider = self };
            string message = (trigger ? "OnTrigger" : "OnCollision") + when;
            Engine.SendToLive(self.gameObject, message, arg);
            var body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject) Engine.SendToLive(body.gameObject, message, arg);
        }
    }
}
