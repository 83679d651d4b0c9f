// Stand-in for the Unity engine's 2D physics (not Unity's code): rigidbodies moved by velocity and
// force, circles on rigidbodies bouncing off boxes, triggers; no gravity.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// The integration here has no gravity, while Unity's Rigidbody2D falls under Physics2D.gravity
    /// scaled by gravityScale, which is 1 by default.
    /// </summary>
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float mass = 1;
        public float drag;
        Vector2 _force;

        public Vector2 position
        {
            get => transform.position;
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }

        public void AddForce(Vector2 force) => _force += force;

        internal void Integrate(float dt)
        {
            velocity = (velocity + _force / mass * dt) * Mathf.Max(0, 1 - drag * dt);
            _force = Vector2.zero;
            position += velocity * dt;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
    }

    public class Collision2D
    {
        public GameObject gameObject { get; internal set; }
        public Collider2D collider { get; internal set; }
    }

    public static class Physics2D
    {
        static HashSet<(Collider2D, Collider2D)> _inside = new();

        internal static void Reset() => _inside = new();

        /// <summary>
        /// Moves every body, then each circle on a body against each box (size times scale): a solid
        /// box reflects a circle moving into it and both get OnCollisionEnter2D; a trigger box gives
        /// OnTriggerEnter2D to both when the circle enters it.
        /// </summary>
        internal static void Step(float dt)
        {
            foreach (var rb in Engine.Live<Rigidbody2D>()) rb.Integrate(dt);

            var boxes = Engine.Live<BoxCollider2D>().Where(b => b.enabled).ToList();
            var inside = new HashSet<(Collider2D, Collider2D)>();
            var messages = new List<(GameObject to, string message, object value)>();
            foreach (var circle in Engine.Live<CircleCollider2D>().Where(c => c.enabled))
            {
                var rb = circle.GetComponent<Rigidbody2D>();
                if (rb == null) continue;
                foreach (var box in boxes.Where(b => b.gameObject != circle.gameObject))
                {
                    if (!Overlap(circle, box, out var normal, out var depth)) continue;
                    if (box.isTrigger)
                    {
                        inside.Add((circle, box));
                        if (_inside.Contains((circle, box))) continue;
                        messages.Add((circle.gameObject, "OnTriggerEnter2D", box));
                        messages.Add((box.gameObject, "OnTriggerEnter2D", circle));
                    }
                    else if (Vector2.Dot(rb.velocity, normal) < 0)
                    {
                        // The circle is turned back at full speed and pushed clear by the overlap
                        // depth, while with Unity's default physics material, which has no
                        // bounciness, a body would not rebound like this.
                        rb.velocity -= normal * (2 * Vector2.Dot(rb.velocity, normal));
                        rb.position += normal * depth;
                        // Both messages go out on each step in which the circle moves into a solid
                        // box, while Unity sends OnCollisionEnter2D only when contact begins; here
                        // only triggers track entry across steps, through _inside.
                        messages.Add((circle.gameObject, "OnCollisionEnter2D", new Collision2D { gameObject = box.gameObject, collider = box }));
                        messages.Add((box.gameObject, "OnCollisionEnter2D", new Collision2D { gameObject = circle.gameObject, collider = circle }));
                    }
                }
            }
            _inside = inside;
            foreach (var (to, message, value) in messages) to.SendMessage(message, value);
        }

        static bool Overlap(CircleCollider2D circle, BoxCollider2D box, out Vector2 normal, out float depth)
        {
            var scale = circle.transform.lossyScale;
            var r = circle.radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Abs(scale.y));
            Vector2 c = circle.transform.position;
            Vector2 b = box.transform.position;
            var boxScale = box.transform.lossyScale;
            var half = new Vector2(box.size.x * Mathf.Abs(boxScale.x), box.size.y * Mathf.Abs(boxScale.y)) / 2;
            var d = c - b;
            var closest = new Vector2(Mathf.Clamp(d.x, -half.x, half.x), Mathf.Clamp(d.y, -half.y, half.y));
            var away = d - closest;
            if (away.magnitude > 1e-6f)
            {
                normal = away.normalized;
                depth = r - away.magnitude;
                return depth > 0;
            }
            // The centre is inside the box: out through the nearest side.
            var dx = half.x - Mathf.Abs(d.x);
            var dy = half.y - Mathf.Abs(d.y);
            normal = dx < dy ? new Vector2(d.x < 0 ? -1 : 1, 0) : new Vector2(0, d.y < 0 ? -1 : 1);
            depth = Mathf.Min(dx, dy) + r;
            return true;
        }
    }
}
