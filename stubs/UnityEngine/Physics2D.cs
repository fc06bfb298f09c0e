// Stand-in for UnityEngine.Physics2D: a small axis-aligned world (integration, push-out, collision and trigger messages, queries); not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static partial class Physics2D
    {
        public const int DefaultRaycastLayers = -5, AllLayers = -1;
        public static Vector2 gravity = new Vector2(0f, -9.81f);
        public static bool queriesStartInColliders = true, queriesHitTriggers = true;

        const float Eps = 1e-4f, ContactGap = 0.01f;
        internal static readonly List<Collider2D> colliders = new List<Collider2D>();
        internal static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
        static Dictionary<long, Pair> touching = new Dictionary<long, Pair>(), inside = new Dictionary<long, Pair>();
        // The pairs pushed apart during this step: they touch in it even when they part again before its end.
        static Dictionary<long, Pair> pushed = new Dictionary<long, Pair>();
        static HashSet<GameObject> listeners;
        static readonly Dictionary<Transform, Place> places = new Dictionary<Transform, Place>(ReferenceEqualityComparer.Instance);
        static int stamp;

        class Pair
        {
            internal Collider2D a, b;
            internal Rigidbody2D ra, rb;
        }

        class Place
        {
            internal Xf xf;
            internal int version, stamp;
            internal bool ok;
            internal Rigidbody2D rb;
        }

        static Physics2D() => EngineHost.OnReset(Reset);

        static void Reset()
        {
            colliders.Clear();
            bodies.Clear();
            touching.Clear();
            inside.Clear();
            places.Clear();
            gravity = new Vector2(0f, -9.81f);
            queriesStartInColliders = queriesHitTriggers = true;
        }

        // ---- queries --------------------------------------------------------------------------

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity,
            int layerMask = DefaultRaycastLayers) => Cast(origin, direction, distance, layerMask).FirstOrDefault();

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity,
            int layerMask = DefaultRaycastLayers) => Cast(origin, direction, distance, layerMask);

        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask = DefaultRaycastLayers) =>
            Raycast(start, end - start, (end - start).magnitude, layerMask);

        public static RaycastHit2D[] LinecastAll(Vector2 start, Vector2 end, int layerMask = DefaultRaycastLayers) =>
            Cast(start, end - start, (end - start).magnitude, layerMask);

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = DefaultRaycastLayers) =>
            OverlapCircleAll(point, radius, layerMask).FirstOrDefault();

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers)
        {
            var probe = Probe(point, radius);
            return Live(layerMask).Where(c => (queriesHitTriggers || !c.isTrigger) && Overlap(c.s, probe, 0f)).ToArray();
        }

        static RaycastHit2D[] Cast(Vector2 o, Vector2 dir, float dist, int mask)
        {
            var hits = new List<RaycastHit2D>();
            float len = dir.magnitude;
            if (len < 1e-9f)
                return hits.ToArray();
            var d = dir / len;
            var end = o + d * Math.Min(dist, 1e6f);
            float x0 = Math.Min(o.x, end.x), x1 = Math.Max(o.x, end.x), y0 = Math.Min(o.y, end.y), y1 = Math.Max(o.y, end.y);
            foreach (var c in Live(mask))
            {
                if (c.isTrigger && !queriesHitTriggers || c.s.max.x < x0 || c.s.min.x > x1 || c.s.max.y < y0 || c.s.min.y > y1)
                    continue;
                float t = Ray(c.s, o, d, out var n, out bool start);
                if (t < 0f || t > dist || start && !queriesStartInColliders)
                    continue;
                var p = o + d * t;
                hits.Add(new RaycastHit2D
                {
                    collider = c, point = p, centroid = p, normal = n, distance = t,
                    fraction = float.IsInfinity(dist) ? 0f : t / dist
                });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        // Enabled colliders on active objects whose body (if any) is simulated, with their world shapes built
        // (again only when their transform or shape fields changed).
        static List<Collider2D> Live(int mask)
        {
            stamp++;
            var owners = new Dictionary<GameObject, Rigidbody2D>(ReferenceEqualityComparer.Instance);
            foreach (var b in bodies)
                if (!b.destroyed)
                    owners.TryAdd(b.go, b);
            var list = new List<Collider2D>();
            Transform last = null;
            Place p = null;
            foreach (var c in colliders)
            {
                if (c.destroyed || !c.enabledFlag || (mask & 1 << c.go.layer) == 0)
                    continue;
                var t = c.go.transformComponent;
                if (!ReferenceEquals(t, last))
                {
                    last = t;
                    if (!places.TryGetValue(t, out p))
                        places[t] = p = new Place();
                    if (p.stamp != stamp)
                        Locate(p, t, owners);
                }
                if (!p.ok)
                    continue;
                c.body = p.rb;
                if (c.builtFrom != p || c.builtVersion != p.version)
                {
                    c.Build(p.xf);
                    c.builtFrom = p;
                    c.builtVersion = p.version;
                }
                list.Add(c);
            }
            return list;
        }

        static void Locate(Place p, Transform t, Dictionary<GameObject, Rigidbody2D> owners)
        {
            p.stamp = stamp;
            p.rb = null;
            for (var a = t; a != null && p.rb == null; a = a.parentTransform)
                owners.TryGetValue(a.go, out p.rb);
            p.ok = t.go.activeInHierarchy && (p.rb == null || p.rb.simulated);
            var xf = new Xf(t);
            if (!xf.Same(p.xf))
            {
                p.xf = xf;
                p.version++;
            }
        }

        // ---- simulation -----------------------------------------------------------------------

        internal static void Step(float dt)
        {
            colliders.RemoveAll(c => c.destroyed);
            bodies.RemoveAll(b => b.destroyed);
            foreach (var t in places.Keys.Where(t => t.destroyed).ToList())
                places.Remove(t);
            var moving = new List<Rigidbody2D>();
            float fastest = 0f;
            foreach (var b in bodies)
            {
                b.cols.Clear();
                var f = b.force;
                b.force = Vector2.zero;
                if (!b.simulated || !b.go.activeInHierarchy || b.bodyType == RigidbodyType2D.Static)
                    continue;
                if (b.bodyType == RigidbodyType2D.Dynamic)
                {
                    b.velocity = (b.velocity + (gravity * b.gravityScale + f / b.mass) * dt) / (1f + b.drag * dt);
                    b.angularVelocity /= 1f + b.angularDrag * dt;
                }
                if (b.angularVelocity != 0f)
                    b.transform.rotation = Quaternion.Euler(0f, 0f, b.angularVelocity * dt) * b.transform.rotation;
                fastest = Math.Max(fastest, b.velocity.magnitude);
                moving.Add(b);
            }
            var all = Live(AllLayers);
            foreach (var c in all)
                c.body?.cols.Add(c);
            // Each body's neighbours: what can touch it during this step.
            float margin = 2f * fastest * dt + 0.05f;
            var owners = bodies.Where(b => b.cols.Count > 0).ToList();
            foreach (var b in owners)
            {
                float x0 = float.MaxValue, y0 = float.MaxValue, x1 = float.MinValue, y1 = float.MinValue;
                foreach (var c in b.cols)
                {
                    x0 = Math.Min(x0, c.s.min.x - margin);
                    y0 = Math.Min(y0, c.s.min.y - margin);
                    x1 = Math.Max(x1, c.s.max.x + margin);
                    y1 = Math.Max(y1, c.s.max.y + margin);
                }
                b.near.Clear();
                foreach (var o in all)
                    if (o.s.max.x >= x0 && o.s.min.x <= x1 && o.s.max.y >= y0 && o.s.min.y <= y1 && !ReferenceEquals(o.body, b))
                        b.near.Add(o);
            }
            pushed = new Dictionary<long, Pair>();
            foreach (var b in moving)
            {
                bool dynamic = b.bodyType == RigidbodyType2D.Dynamic;
                if (dynamic)
                    Separate(b);
                // Each body moves along x and then along y, and is pushed back out of solids after
                // each axis. Contacts here never change angularVelocity. Unity solves a step's
                // contacts together, and contact forces can also turn a body.
                for (int axis = 0; axis < 2; axis++)
                {
                    float d = b.velocity[axis] * dt;
                    if (d == 0f)
                        continue;
                    Move(b, Along(axis, d));
                    if (dynamic)
                        Resolve(b, axis, d);
                }
            }
            var nowTouching = pushed;
            var nowInside = new Dictionary<long, Pair>();
            foreach (var b in owners)
                foreach (var c in b.cols)
                    foreach (var o in b.near)
                    {
                        if (c.isTrigger || o.isTrigger)
                        {
                            if (Overlap(c.s, o.s, Eps))
                                Add(nowInside, c, o);
                        }
                        else if ((Dynamic(b) || Dynamic(o.body)) && Gap(c.s, o.s) <= ContactGap)
                            Add(nowTouching, c, o);
                    }
            listeners = new HashSet<GameObject>(Engine.behaviours.Select(s => s.gameObject));
            var was = touching;
            touching = nowTouching;
            Report(was, nowTouching, false);
            was = inside;
            inside = nowInside;
            Report(was, nowInside, true);
        }

        static bool Dynamic(Rigidbody2D b) => b != null && b.bodyType == RigidbodyType2D.Dynamic;

        static Vector2 Along(int axis, float d) => axis == 0 ? new Vector2(d, 0f) : new Vector2(0f, d);

        static void Move(Rigidbody2D b, Vector2 d)
        {
            b.transform.position += (Vector3)d;
            foreach (var c in b.cols)
            {
                c.s.Shift(d);
                c.builtFrom = null;
            }
        }

        // A body that starts the step inside a solid leaves it along the shallowest way out.
        static void Separate(Rigidbody2D b)
        {
            foreach (var c in b.cols.Where(c => !c.isTrigger))
                foreach (var o in b.near)
                {
                    if (o.isTrigger || Gap(c.s, o.s) >= -Eps)
                        continue;
                    float[] outs = { o.s.min.x - c.s.max.x, o.s.max.x - c.s.min.x, o.s.min.y - c.s.max.y, o.s.max.y - c.s.min.y };
                    int best = 0;
                    for (int i = 1; i < 4; i++)
                        if (Math.Abs(outs[i]) < Math.Abs(outs[best]))
                            best = i;
                    Push(b, c, o, best / 2, outs[best]);
                }
        }

        // After a move of d along one axis, pushes the body back out of what that move ran into.
        static void Resolve(Rigidbody2D b, int axis, float d)
        {
            foreach (var c in b.cols.Where(c => !c.isTrigger))
                foreach (var o in b.near)
                {
                    if (o.isTrigger || Gap(c.s, o.s) >= -Eps)
                        continue;
                    float p = d > 0f ? c.s.max[axis] - o.s.min[axis] : o.s.max[axis] - c.s.min[axis];
                    if (p <= Math.Abs(d) + Eps)
                        Push(b, c, o, axis, d > 0f ? -p : p);
                }
        }

        static void Push(Rigidbody2D b, Collider2D c, Collider2D o, int axis, float amount)
        {
            var ob = o.body;
            var v = b.velocity;
            Add(pushed, c, o);
            if (Dynamic(ob))
            {
                Move(b, Along(axis, amount * 0.5f));
                Move(ob, Along(axis, -amount * 0.5f));
                var w = ob.velocity;
                // Two dynamic bodies closing along the axis end with one shared, mass-weighted
                // velocity on it, so their materials' bounciness is not used here. Unity applies
                // bounciness between dynamic bodies too. Example: masses 1 and 3 moving at 4 and 0
                // both end at (1·4 + 3·0) / 4 = 1.
                if ((v[axis] - w[axis]) * amount < 0f)
                {
                    v[axis] = w[axis] = (b.mass * v[axis] + ob.mass * w[axis]) / (b.mass + ob.mass);
                    ob.velocity = w;
                }
            }
            else
            {
                // Neither branch changes the velocity along the other axis, so a sliding contact
                // keeps its speed. Unity slows it by the friction of the PhysicsMaterial2D.
                Move(b, Along(axis, amount));
                if (v[axis] * amount < 0f)
                    v[axis] = Math.Abs(v[axis]) > 1f ? -v[axis] * Math.Max(Bounciness(c), Bounciness(o)) : 0f;
            }
            b.velocity = v;
        }

        static float Bounciness(Collider2D c) => (c.sharedMaterial ?? c.body?.sharedMaterial)?.bounciness ?? 0f;

        static void Add(Dictionary<long, Pair> set, Collider2D a, Collider2D b)
        {
            if (a.GetInstanceID() > b.GetInstanceID())
                (a, b) = (b, a);
            long key = (long)a.GetInstanceID() << 32 | (uint)b.GetInstanceID();
            if (!set.ContainsKey(key))
                set[key] = new Pair { a = a, b = b, ra = a.body, rb = b.body };
        }

        static void Report(Dictionary<long, Pair> was, Dictionary<long, Pair> now, bool trigger)
        {
            foreach (var kv in now)
                Notify(kv.Value, was.ContainsKey(kv.Key) ? "Stay" : "Enter", trigger);
            foreach (var kv in was)
                if (!now.ContainsKey(kv.Key))
                    Notify(kv.Value, "Exit", trigger);
        }

        static void Notify(Pair p, string phase, bool trigger)
        {
            string message = (trigger ? "OnTrigger" : "OnCollision") + phase + "2D";
            Send(p.a, p.ra, message, trigger ? p.b : Collision(p.b, p.rb, p.a, p.ra));
            Send(p.b, p.rb, message, trigger ? p.a : Collision(p.a, p.ra, p.b, p.rb));
        }

        static Collision2D Collision(Collider2D c, Rigidbody2D rb, Collider2D own, Rigidbody2D ownRb) => new Collision2D
        {
            collider = c, rigidbody = rb, otherCollider = own, otherRigidbody = ownRb,
            relativeVelocity = (rb?.velocity ?? Vector2.zero) - (ownRb?.velocity ?? Vector2.zero)
        };

        static void Send(Collider2D c, Rigidbody2D rb, string message, object arg)
        {
            if (listeners.Contains(c.gameObject))
                Engine.SendToObject(c.gameObject, message, arg);
            if (rb != null && rb.gameObject != c.gameObject && listeners.Contains(rb.gameObject))
                Engine.SendToObject(rb.gameObject, message, arg);
        }

        // ---- geometry -------------------------------------------------------------------------

        internal static Vector2 Lo(Vector2 a, Vector2 b) => new Vector2(Math.Min(a.x, b.x), Math.Min(a.y, b.y));

        internal static Vector2 Hi(Vector2 a, Vector2 b) => new Vector2(Math.Max(a.x, b.x), Math.Max(a.y, b.y));

        static float Cross(Vector2 a, Vector2 b) => a.x * b.y - a.y * b.x;

        internal static Shape Probe(Vector2 p, float r) =>
            new Shape { pts = new[] { p }, r = r, min = p - new Vector2(r, r), max = p + new Vector2(r, r) };

        // Largest separation of two AABBs along an axis: negative when they overlap on both axes.
        static float Gap(in Shape a, in Shape b) =>
            Math.Max(Math.Max(a.min.x - b.max.x, b.min.x - a.max.x), Math.Max(a.min.y - b.max.y, b.min.y - a.max.y));

        static int Segments(in Shape s) => Math.Max(1, s.pts.Length - 1);

        static Vector2 End(in Shape s, int i) => s.pts[Math.Min(i + 1, s.pts.Length - 1)];

        internal static bool Overlap(in Shape a, in Shape b, float eps)
        {
            float g = Gap(a, b);
            if (a.pts == null && b.pts == null)
                return g < -eps;
            if (g > 0f)
                return false;
            if (a.pts == null || b.pts == null)
            {
                var box = a.pts == null ? a : b;
                var cap = a.pts == null ? b : a;
                var r = new Vector2(cap.r, cap.r);
                for (int i = 0; i < Segments(cap); i++)
                    if (Clip(cap.pts[i], End(cap, i), box.min - r, box.max + r))
                        return true;
                return false;
            }
            for (int i = 0; i < Segments(a); i++)
                for (int j = 0; j < Segments(b); j++)
                    if (SegSeg(a.pts[i], End(a, i), b.pts[j], End(b, j)) <= a.r + b.r)
                        return true;
            return false;
        }

        static bool Clip(Vector2 p, Vector2 q, Vector2 min, Vector2 max)
        {
            float t0 = 0f, t1 = 1f;
            var e = q - p;
            for (int a = 0; a < 2; a++)
            {
                if (Math.Abs(e[a]) < 1e-12f)
                {
                    if (p[a] < min[a] || p[a] > max[a])
                        return false;
                    continue;
                }
                float ta = (min[a] - p[a]) / e[a], tb = (max[a] - p[a]) / e[a];
                t0 = Math.Max(t0, Math.Min(ta, tb));
                t1 = Math.Min(t1, Math.Max(ta, tb));
                if (t0 > t1)
                    return false;
            }
            return true;
        }

        static float PointSeg(Vector2 p, Vector2 a, Vector2 b)
        {
            var e = b - a;
            float l = e.sqrMagnitude;
            float t = l > 0f ? Mathf.Clamp01(Vector2.Dot(p - a, e) / l) : 0f;
            return (p - a - e * t).magnitude;
        }

        static float SegSeg(Vector2 a0, Vector2 a1, Vector2 b0, Vector2 b1)
        {
            Vector2 ea = a1 - a0, eb = b1 - b0, w = b0 - a0;
            float den = Cross(ea, eb);
            if (Math.Abs(den) > 1e-12f)
            {
                float s = Cross(w, eb) / den, u = Cross(w, ea) / den;
                if (s >= 0f && s <= 1f && u >= 0f && u <= 1f)
                    return 0f;
            }
            return Math.Min(Math.Min(PointSeg(a0, b0, b1), PointSeg(a1, b0, b1)),
                Math.Min(PointSeg(b0, a0, a1), PointSeg(b1, a0, a1)));
        }

        // Distance along the unit direction d to the shape, or -1; a ray starting inside hits at 0.
        static float Ray(in Shape s, Vector2 o, Vector2 d, out Vector2 n, out bool start)
        {
            n = -d;
            start = false;
            if (s.pts == null)
            {
                float t0 = float.NegativeInfinity, t1 = float.PositiveInfinity;
                int face = 0;
                if (!Slab(o.x, d.x, s.min.x, s.max.x, 0, ref t0, ref t1, ref face) ||
                    !Slab(o.y, d.y, s.min.y, s.max.y, 1, ref t0, ref t1, ref face))
                    return -1f;
                if (t0 > t1 || t1 <= 0f)
                    return -1f;
                if (t0 < 0f)
                {
                    start = true;
                    return 0f;
                }
                n = face == 0 ? new Vector2(-Math.Sign(d.x), 0f) : new Vector2(0f, -Math.Sign(d.y));
                return t0;
            }
            float best = float.PositiveInfinity;
            for (int i = 0; i < Segments(s); i++)
            {
                Vector2 p0 = s.pts[i], p1 = End(s, i), e = p1 - p0;
                if (PointSeg(o, p0, p1) < s.r)
                {
                    start = true;
                    n = -d;
                    return 0f;
                }
                if (s.r > 0f)
                {
                    RayCircle(o, d, p0, s.r, ref best, ref n);
                    RayCircle(o, d, p1, s.r, ref best, ref n);
                }
                if (e.sqrMagnitude > 0f)
                {
                    var side = new Vector2(-e.y, e.x).normalized * s.r;
                    RaySeg(o, d, p0 + side, p1 + side, ref best, ref n);
                    RaySeg(o, d, p0 - side, p1 - side, ref best, ref n);
                }
            }
            return float.IsPositiveInfinity(best) ? -1f : best;
        }

        static bool Slab(float o, float d, float min, float max, int axis, ref float t0, ref float t1, ref int face)
        {
            if (Math.Abs(d) < 1e-9f)
                return o >= min && o <= max;
            float ta = (min - o) / d, tb = (max - o) / d;
            if (Math.Min(ta, tb) > t0)
            {
                t0 = Math.Min(ta, tb);
                face = axis;
            }
            t1 = Math.Min(t1, Math.Max(ta, tb));
            return true;
        }

        static void RayCircle(Vector2 o, Vector2 d, Vector2 c, float r, ref float best, ref Vector2 n)
        {
            var m = o - c;
            float b = Vector2.Dot(m, d), disc = b * b - (m.sqrMagnitude - r * r);
            if (disc < 0f)
                return;
            float t = -b - Mathf.Sqrt(disc);
            if (t >= 0f && t < best)
            {
                best = t;
                n = (m + d * t) / r;
            }
        }

        static void RaySeg(Vector2 o, Vector2 d, Vector2 a, Vector2 b, ref float best, ref Vector2 n)
        {
            var e = b - a;
            float den = Cross(d, e);
            if (Math.Abs(den) < 1e-12f)
                return;
            var w = a - o;
            float t = Cross(w, e) / den, u = Cross(w, d) / den;
            if (t < 0f || u < 0f || u > 1f || t >= best)
                return;
            best = t;
            n = new Vector2(-e.y, e.x).normalized;
            if (Vector2.Dot(n, d) > 0f)
                n = -n;
        }
    }
}
