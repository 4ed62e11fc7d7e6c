/*
 * Stand-in for Unity's Physics, with axis-aligned boxes only. Linecast finds the nearest enabled
 * collider on the masked layers that the segment enters. After each fixed step the rigidbodies move,
 * and each body that is not kinematic is pushed out of the solid colliders without a Rigidbody that
 * it entered, along the axis of least overlap, its velocity into them stopped and its sliding along
 * them slowed by friction. Then every pair of colliders that overlap, or touch after such a push,
 * whose layers collide gets OnTriggerEnter / OnTriggerExit (when either is a trigger) or
 * OnCollisionEnter (when neither is), provided one of them has a Rigidbody; both objects are told.
 * A body resting on a collider stays in contact with it, so OnCollisionEnter comes once when it lands.
 */
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Physics
    {
        static readonly bool[,] _ignore = new bool[32, 32];
        static HashSet<(Collider, Collider)> _touching = new HashSet<(Collider, Collider)>();

        /// <summary>Unity's default dynamic friction.</summary>
        const float Friction = 0.6f;

        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            _ignore[layer1, layer2] = ignore;
            _ignore[layer2, layer1] = ignore;
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask)
        {
            hitInfo = new RaycastHit();
            float best = float.MaxValue;
            Vector3 dir = end - start;
            foreach (Collider c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0 || !c.GetBox(out Vector3 min, out Vector3 max))
                    continue;
                if (Inside(start, min, max) || !Enter(start, dir, min, max, out float t) || t >= best)
                    continue;
                best = t;
                hitInfo = new RaycastHit { collider = c, point = start + dir * t, distance = dir.magnitude * t };
            }
            return hitInfo.collider != null;
        }

        static bool Inside(Vector3 p, Vector3 min, Vector3 max)
        {
            return p.x > min.x && p.x < max.x && p.y > min.y && p.y < max.y && p.z > min.z && p.z < max.z;
        }

        /// <summary>Slab test: the fraction of the segment at which it enters the box.</summary>
        static bool Enter(Vector3 s, Vector3 d, Vector3 min, Vector3 max, out float enter)
        {
            float t0 = 0f, t1 = 1f;
            float[] so = { s.x, s.y, s.z }, dd = { d.x, d.y, d.z }, lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(dd[i]) < 1e-8f)
                {
                    if (so[i] < lo[i] || so[i] > hi[i])
                    {
                        enter = 0f;
                        return false;
                    }
                    continue;
                }
                float a = (lo[i] - so[i]) / dd[i], b = (hi[i] - so[i]) / dd[i];
                t0 = Mathf.Max(t0, Mathf.Min(a, b));
                t1 = Mathf.Min(t1, Mathf.Max(a, b));
            }
            enter = t0;
            return t0 <= t1;
        }

        static List<Collider> Colliders()
        {
            return GameObject.Live.Where(g => g.activeInHierarchy)
                .SelectMany(g => g._components.OfType<Collider>()).Where(c => c.enabled).ToList();
        }

        internal static void Reset()
        {
            System.Array.Clear(_ignore, 0, _ignore.Length);
            _touching.Clear();
        }

        internal static void Step(float dt)
        {
            foreach (Rigidbody body in GameObject.Live.Where(g => g.activeInHierarchy).SelectMany(g => g._components.OfType<Rigidbody>()).ToList())
                body.Integrate(dt);

            List<Collider> all = Colliders();
            var boxes = new Dictionary<Collider, (Vector3 min, Vector3 max)>();
            foreach (Collider c in all)
                if (c.GetBox(out Vector3 min, out Vector3 max))
                    boxes[c] = (min, max);
            HashSet<(Collider, Collider)> pushed = Resolve(boxes);
            var now = new HashSet<(Collider, Collider)>();
            var entered = new List<(Collider, Collider)>();
            List<Collider> list = boxes.Keys.ToList();
            for (int i = 0; i < list.Count; i++)
                for (int j = i + 1; j < list.Count; j++)
                {
                    Collider a = list[i], b = list[j];
                    if (_ignore[a.gameObject.layer, b.gameObject.layer])
                        continue;
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if ((ra == null && rb == null) || (ra != null && ra == rb))
                        continue;
                    if (!Overlap(boxes[a], boxes[b]) && !pushed.Contains((a, b)) && !pushed.Contains((b, a)))
                        continue;
                    var pair = (a, b);
                    now.Add(pair);
                    if (!_touching.Contains(pair))
                        entered.Add(pair);
                }
            var left = _touching.Where(p => !now.Contains(p)).ToList();
            _touching = now;

            foreach (var (a, b) in entered)
            {
                if (a == null || b == null || !a.gameObject.activeInHierarchy || !b.gameObject.activeInHierarchy)
                    continue;
                if (a.isTrigger || b.isTrigger)
                {
                    Tell(a, "OnTriggerEnter", b);
                    Tell(b, "OnTriggerEnter", a);
                }
                else
                {
                    Tell(a, "OnCollisionEnter", Contact(a, b, boxes[a], boxes[b]));
                    Tell(b, "OnCollisionEnter", Contact(b, a, boxes[b], boxes[a]));
                }
            }
            foreach (var (a, b) in left)
                if ((a.isTrigger || b.isTrigger) && a != null && b != null && a.gameObject.activeInHierarchy && b.gameObject.activeInHierarchy)
                {
                    Tell(a, "OnTriggerExit", b);
                    Tell(b, "OnTriggerExit", a);
                }
        }

        /// <summary>Pushes each body that is not kinematic out of the solid colliders without a Rigidbody; returns the pairs pushed apart.</summary>
        static HashSet<(Collider, Collider)> Resolve(Dictionary<Collider, (Vector3 min, Vector3 max)> boxes)
        {
            var pushed = new HashSet<(Collider, Collider)>();
            ILookup<Rigidbody, Collider> parts = boxes.Keys.ToLookup(k => k.attachedRigidbody);
            List<Collider> solid = parts[null].Where(k => !k.isTrigger).ToList();
            foreach (IGrouping<Rigidbody, Collider> group in parts.Where(g => g.Key != null && !g.Key.isKinematic))
            foreach (Collider c in group.Where(k => !k.isTrigger))
            {
                Rigidbody body = group.Key;
                foreach (Collider s in solid)
                {
                    if (_ignore[c.gameObject.layer, s.gameObject.layer] || !Overlap(boxes[c], boxes[s]))
                        continue;
                    Vector3 normal = Normal(boxes[c], boxes[s], out Vector3 depth);
                    Vector3 push = Vector3.Scale(normal, depth);
                    body.transform.position += push;
                    // The velocity into the box stops; friction takes as much off the sliding along it.
                    float along = Vector3.Dot(body.velocity, normal), into = Mathf.Min(0f, along);
                    Vector3 slide = body.velocity - normal * along;
                    float keep = slide.magnitude > 0f ? Mathf.Max(0f, 1f + Friction * into / slide.magnitude) : 0f;
                    body.velocity = normal * (along - into) + slide * keep;
                    foreach (Collider own in group)
                        boxes[own] = (boxes[own].min + push, boxes[own].max + push);
                    pushed.Add((c, s));
                }
            }
            return pushed;
        }

        static bool Overlap((Vector3 min, Vector3 max) a, (Vector3 min, Vector3 max) b)
        {
            return a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y && a.min.z < b.max.z && b.min.z < a.max.z;
        }

        static Collision Contact(Collider self, Collider other, (Vector3 min, Vector3 max) a, (Vector3 min, Vector3 max) b)
        {
            Vector3 normal = Normal(a, b, out Vector3 depth);
            Vector3 lo = new Vector3(Mathf.Max(a.min.x, b.min.x), Mathf.Max(a.min.y, b.min.y), Mathf.Max(a.min.z, b.min.z));
            ContactPoint point = new ContactPoint { point = lo + depth * 0.5f, normal = normal, otherCollider = other };
            return new Collision { collider = other, contacts = new[] { point } };
        }

        /// <summary>The unit axis of least overlap, pointing from box b towards box a, and the overlap on each axis.</summary>
        static Vector3 Normal((Vector3 min, Vector3 max) a, (Vector3 min, Vector3 max) b, out Vector3 depth)
        {
            depth = new Vector3(Mathf.Min(a.max.x, b.max.x) - Mathf.Max(a.min.x, b.min.x), Mathf.Min(a.max.y, b.max.y) - Mathf.Max(a.min.y, b.min.y),
                Mathf.Min(a.max.z, b.max.z) - Mathf.Max(a.min.z, b.min.z));
            Vector3 away = (a.min + a.max) * 0.5f - (b.min + b.max) * 0.5f;
            if (depth.x <= depth.y && depth.x <= depth.z)
                return new Vector3(away.x >= 0f ? 1f : -1f, 0f, 0f);
            if (depth.y <= depth.z)
                return new Vector3(0f, away.y >= 0f ? 1f : -1f, 0f);
            return new Vector3(0f, 0f, away.z >= 0f ? 1f : -1f);
        }

        static void Tell(Collider self, string message, object arg)
        {
            GameObject target = self.gameObject;
            Rigidbody body = self.attachedRigidbody;
            target.SendMessage(message, arg);
            if (body != null && body.gameObject != target)
                body.gameObject.SendMessage(message, arg);
        }
    }
}
