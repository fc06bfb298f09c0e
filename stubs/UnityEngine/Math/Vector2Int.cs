// Stand-in for UnityEngine.Vector2Int (Unity's 2D integer vector); not Unity's code.
using System;
using System.Globalization;

namespace UnityEngine
{
    [Serializable]
    public struct Vector2Int : IEquatable<Vector2Int>
    {
        private int m_X;
        private int m_Y;

        public Vector2Int(int x, int y)
        {
            m_X = x;
            m_Y = y;
        }

        public int x
        {
            get { return m_X; }
            set { m_X = value; }
        }

        public int y
        {
            get { return m_Y; }
            set { m_Y = value; }
        }

        public int this[int index]
        {
            get
            {
                switch (index)
                {
                    case 0: return m_X;
                    case 1: return m_Y;
                    default: throw new IndexOutOfRangeException("Invalid Vector2Int index!");
                }
            }
            set
            {
                switch (index)
                {
                    case 0: m_X = value; break;
                    case 1: m_Y = value; break;
                    default: throw new IndexOutOfRangeException("Invalid Vector2Int index!");
                }
            }
        }

        public static Vector2Int zero => new Vector2Int(0, 0);
        public static Vector2Int one => new Vector2Int(1, 1);
        public static Vector2Int up => new Vector2Int(0, 1);
        public static Vector2Int down => new Vector2Int(0, -1);
        public static Vector2Int left => new Vector2Int(-1, 0);
        public static Vector2Int right => new Vector2Int(1, 0);

        public int sqrMagnitude => m_X * m_X + m_Y * m_Y;
        public float magnitude => MathF.Sqrt(m_X * m_X + m_Y * m_Y);

        public static float Distance(Vector2Int a, Vector2Int b)
        {
            float dx = a.m_X - b.m_X;
            float dy = a.m_Y - b.m_Y;
            return MathF.Sqrt(dx * dx + dy * dy);
        }

        public static Vector2Int FloorToInt(Vector2 v) => new Vector2Int(Mathf.FloorToInt(v.x), Mathf.FloorToInt(v.y));
        public static Vector2Int CeilToInt(Vector2 v) => new Vector2Int(Mathf.CeilToInt(v.x), Mathf.CeilToInt(v.y));
        public static Vector2Int RoundToInt(Vector2 v) => new Vector2Int(Mathf.RoundToInt(v.x), Mathf.RoundToInt(v.y));

        public static Vector2Int operator +(Vector2Int a, Vector2Int b) => new Vector2Int(a.m_X + b.m_X, a.m_Y + b.m_Y);
        public static Vector2Int operator -(Vector2Int a, Vector2Int b) => new Vector2Int(a.m_X - b.m_X, a.m_Y - b.m_Y);
        public static Vector2Int operator -(Vector2Int a) => new Vector2Int(-a.m_X, -a.m_Y);
        public static Vector2Int operator *(Vector2Int a, Vector2Int b) => new Vector2Int(a.m_X * b.m_X, a.m_Y * b.m_Y);
        public static Vector2Int operator *(Vector2Int a, int b) => new Vector2Int(a.m_X * b, a.m_Y * b);
        public static Vector2Int operator *(int a, Vector2Int b) => new Vector2Int(a * b.m_X, a * b.m_Y);
        public static Vector2Int operator /(Vector2Int a, int b) => new Vector2Int(a.m_X / b, a.m_Y / b);

        public static bool operator ==(Vector2Int lhs, Vector2Int rhs) => lhs.m_X == rhs.m_X && lhs.m_Y == rhs.m_Y;
        public static bool operator !=(Vector2Int lhs, Vector2Int rhs) => !(lhs == rhs);

        public static implicit operator Vector2(Vector2Int v) => new Vector2(v.m_X, v.m_Y);

        public bool Equals(Vector2Int other) => m_X == other.m_X && m_Y == other.m_Y;
        public override bool Equals(object other) => other is Vector2Int v && Equals(v);
        public override int GetHashCode() => m_X.GetHashCode() ^ (m_Y.GetHashCode() << 2);

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0}, {1})", m_X, m_Y);
    }
}
