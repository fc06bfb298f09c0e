// Stand-in for UnityEngine's 2D physics components (Rigidbody2D, colliders, joints, materials, hits); not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }

    public enum ForceMode2D { Force = 0, Impulse = 1 }

    public class PhysicsMaterial2D : Object
    {
        public float friction = 0.4f;
        public float bounciness;

        public PhysicsMaterial2D() { }

        public PhysicsMaterial2D(string name) { this.name = name; }
    }

    public sealed class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float mass = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        public float gravityScale = 1f;
        public RigidbodyType2D bodyType;
        public bool simulated = true;
        public PhysicsMaterial2D sharedMaterial;
        [NonSerialized] internal Vector2 force;
        [NonSerialized] internal readonly List<Collider2D> cols = new List<Collider2D>(), near = new List<Collider2D>();

        public Rigidbody2D() => Physics2D.bodies.Add(this);

        public bool isKinematic
        {
            get => bodyType == RigidbodyType2D.Kinematic;
            set => bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic;
        }

        public Vector2 position
        {
            get => transform.position;
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }

        public float rotation
        {
            get => transform.eulerAngles.z;
            set
            {
                var e = transform.eulerAngles;
                transform.eulerAngles = new Vector3(e.x, e.y, value);
            }
        }

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (bodyType != RigidbodyType2D.Dynamic)
                return;
            if (mode == ForceMode2D.Impulse)
                velocity += force / mass;
            else
                this.force += force;
        }
    }

    // World shape of a collider: its AABB, and for circles and edges the points of a polyline thickened by r.
    internal struct Shape
    {
        internal Vector2 min, max;
        internal Vector2[] pts;
        internal float r;

        internal void Shift(Vector2 d)
        {
            min += d;
            max += d;
            if (pts != null)
                for (int i = 0; i < pts.Length; i++)
                    pts[i] += d;
        }

        internal void Fit()
        {
            min = max = pts[0];
            foreach (var p in pts)
            {
                min = Physics2D.Lo(min, p);
                max = Physics2D.Hi(max, p);
            }
            min -= new Vector2(r, r);
            max += new Vector2(r, r);
        }
    }

    // A transform's world mapping of local 2D points.
    internal readonly struct Xf
    {
        readonly Vector2 o, ax, ay;

        internal Xf(Transform t)
        {
            o = t.TransformPoint(Vector3.zero);
            ax = t.TransformVector(Vector3.right);
            ay = t.TransformVector(Vector3.up);
        }

        internal Vector2 P(Vector2 p) => o + ax * p.x + ay * p.y;

        internal Vector2 Extent(Vector2 h) => new Vector2(Math.Abs(ax.x) * h.x + Math.Abs(ay.x) * h.y, Math.Abs(ax.y) * h.x + Math.Abs(ay.y) * h.y);

        internal float Scale => Mathf.Max(ax.magnitude, ay.magnitude);

        internal bool Same(in Xf b) =>
            o.x == b.o.x && o.y == b.o.y && ax.x == b.ax.x && ax.y == b.ax.y && ay.x == b.ay.x && ay.y == b.ay.y;
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public PhysicsMaterial2D sharedMaterial;
        Vector2 m_Offset;
        [NonSerialized] internal Shape s;
        [NonSerialized] internal Rigidbody2D body;
        // The placement the shape was last built from; null when a shape field changed.
        [NonSerialized] internal object builtFrom;
        [NonSerialized] internal int builtVersion;

        protected Collider2D() => Physics2D.colliders.Add(this);

        public Vector2 offset
        {
            get => m_Offset;
            set => Set(ref m_Offset, value);
        }

        protected void Set<T>(ref T field, T value)
        {
            field = value;
            builtFrom = null;
        }

        public Rigidbody2D attachedRigidbody => go?.GetComponentInParent<Rigidbody2D>();

        internal abstract void Build(in Xf x);

        internal void Refresh() => Build(new Xf(transform));

        public Bounds bounds
        {
            get
            {
                // The shape is built whether or not the collider is enabled or its object is
                // active. Unity returns empty bounds for a disabled collider or an inactive
                // object.
                Refresh();
                var b = new Bounds();
                b.SetMinMax(new Vector3(s.min.x, s.min.y, transform.position.z), new Vector3(s.max.x, s.max.y, transform.position.z));
                return b;
            }
        }

        public bool OverlapPoint(Vector2 point)
        {
            Refresh();
            return Physics2D.Overlap(s, Physics2D.Probe(point, 0f), 0f);
        }

        internal Vector2[] Points(int n) => s.pts != null && s.pts.Length == n ? s.pts : s.pts = new Vector2[n];
    }

    public class BoxCollider2D : Collider2D
    {
        Vector2 m_Size = Vector2.one;
        float m_EdgeRadius;

        public Vector2 size
        {
            get => m_Size;
            set => Set(ref m_Size, value);
        }

        public float edgeRadius
        {
            get => m_EdgeRadius;
            set => Set(ref m_EdgeRadius, value);
        }

        /// <summary>
        /// A rotated box is kept as the axis-aligned box that encloses it, so queries and contacts
        /// see the area around its corners as solid. Unity collides with the rotated box itself.
        /// </summary>
        internal override void Build(in Xf x)
        {
            Vector2 c = x.P(offset), h = m_Size * 0.5f + new Vector2(m_EdgeRadius, m_EdgeRadius);
            var e = x.Extent(new Vector2(Math.Abs(h.x), Math.Abs(h.y)));
            s.pts = null;
            s.min = c - e;
            s.max = c + e;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        float m_Radius = 0.5f;

        public float radius
        {
            get => m_Radius;
            set => Set(ref m_Radius, value);
        }

        internal override void Build(in Xf x)
        {
            Points(1)[0] = x.P(offset);
            s.r = m_Radius * x.Scale;
            s.Fit();
        }
    }

    public class EdgeCollider2D : Collider2D
    {
        Vector2[] m_Points = { new Vector2(-0.5f, 0f), new Vector2(0.5f, 0f) };
        float m_EdgeRadius;

        public Vector2[] points
        {
            get => (Vector2[])m_Points.Clone();
            set => Set(ref m_Points, (Vector2[])value.Clone());
        }

        public float edgeRadius
        {
            get => m_EdgeRadius;
            set => Set(ref m_EdgeRadius, value);
        }

        internal override void Build(in Xf x)
        {
            var p = Points(m_Points.Length);
            for (int i = 0; i < p.Length; i++)
                p[i] = x.P(m_Points[i] + offset);
            s.r = m_EdgeRadius;
            s.Fit();
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point, normal, centroid;
        public float distance, fraction;

        public Rigidbody2D rigidbody => collider?.attachedRigidbody;

        public Transform transform => collider?.transform;

        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public class Collision2D
    {
        public Collider2D collider, otherCollider;
        public Rigidbody2D rigidbody, otherRigidbody;
        public Vector2 relativeVelocity;

        public GameObject gameObject => collider?.gameObject;

        public Transform transform => collider?.transform;
    }

    public class Joint2D : Behaviour
    {
        public Rigidbody2D connectedBody;
    }

    public class AnchoredJoint2D : Joint2D
    {
        public Vector2 anchor, connectedAnchor;
    }

    public class HingeJoint2D : AnchoredJoint2D { }

    public struct JointSuspension2D
    {
        public float dampingRatio, frequency, angle;
    }

    public class WheelJoint2D : AnchoredJoint2D
    {
        public JointSuspension2D suspension;
    }
}
