// Stand-in for UnityEngine.RectInt (Unity's integer rectangle); not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    [Serializable]
    public struct RectInt : IEquatable<RectInt>
    {
        private int m_XMin;
        private int m_YMin;
        private int m_Width;
        private int m_Height;

        public RectInt(int xMin, int yMin, int width, int height)
        {
            m_XMin = xMin;
            m_YMin = yMin;
            m_Width = width;
            m_Height = height;
        }

        public RectInt(Vector2Int position, Vector2Int size)
        {
            m_XMin = position.x;
            m_YMin = position.y;
            m_Width = size.x;
            m_Height = size.y;
        }

        public int x
        {
            get { return m_XMin; }
            set { m_XMin = value; }
        }

        public int y
        {
            get { return m_YMin; }
            set { m_YMin = value; }
        }

        public int width
        {
            get { return m_Width; }
            set { m_Width = value; }
        }

        public int height
        {
            get { return m_Height; }
            set { m_Height = value; }
        }

        public Vector2 center => new Vector2(m_XMin + m_Width / 2f, m_YMin + m_Height / 2f);

        public Vector2Int position
        {
            get { return new Vector2Int(m_XMin, m_YMin); }
            set
            {
                m_XMin = value.x;
                m_YMin = value.y;
            }
        }

        public Vector2Int size
        {
            get { return new Vector2Int(m_Width, m_Height); }
            set
            {
                m_Width = value.x;
                m_Height = value.y;
            }
        }

        public int xMin
        {
            get { return Math.Min(m_XMin, m_XMin + m_Width); }
            set
            {
                int oldXMax = xMax;
                m_XMin = value;
                m_Width = oldXMax - m_XMin;
            }
        }

        public int yMin
        {
            get { return Math.Min(m_YMin, m_YMin + m_Height); }
            set
            {
                int oldYMax = yMax;
                m_YMin = value;
                m_Height = oldYMax - m_YMin;
            }
        }

        public int xMax
        {
            get { return Math.Max(m_XMin, m_XMin + m_Width); }
            set { m_Width = value - m_XMin; }
        }

        public int yMax
        {
            get { return Math.Max(m_YMin, m_YMin + m_Height); }
            set { m_Height = value - m_YMin; }
        }

        public Vector2Int min
        {
            get { return new Vector2Int(xMin, yMin); }
            set
            {
                xMin = value.x;
                yMin = value.y;
            }
        }

        public Vector2Int max
        {
            get { return new Vector2Int(xMax, yMax); }
            set
            {
                xMax = value.x;
                yMax = value.y;
            }
        }

        public void SetMinMax(Vector2Int minPosition, Vector2Int maxPosition)
        {
            min = minPosition;
            max = maxPosition;
        }

        public bool Contains(Vector2Int position)
        {
            return position.x >= xMin && position.y >= yMin && position.x < xMax && position.y < yMax;
        }

        public bool Overlaps(RectInt other)
        {
            return other.xMin < xMax && other.xMax > xMin && other.yMin < yMax && other.yMax > yMin;
        }

        public PositionEnumerator allPositionsWithin => new PositionEnumerator(min, max);

        public struct PositionEnumerator : IEnumerator<Vector2Int>
        {
            private readonly Vector2Int m_Min;
            private readonly Vector2Int m_Max;
            private Vector2Int m_Current;

            public PositionEnumerator(Vector2Int min, Vector2Int max)
            {
                m_Min = min;
                m_Max = max;
                m_Current = new Vector2Int(min.x - 1, min.y);
            }

            public Vector2Int Current => m_Current;

            object IEnumerator.Current => m_Current;

            public PositionEnumerator GetEnumerator() => this;

            public bool MoveNext()
            {
                if (m_Current.y >= m_Max.y)
                {
                    return false;
                }
                int nx = m_Current.x + 1;
                int ny = m_Current.y;
                if (nx >= m_Max.x)
                {
                    nx = m_Min.x;
                    ny++;
                    if (ny >= m_Max.y || nx >= m_Max.x)
                    {
                        m_Current = new Vector2Int(nx, m_Max.y);
                        return false;
                    }
                }
                m_Current = new Vector2Int(nx, ny);
                return true;
            }

            public void Reset()
            {
                m_Current = new Vector2Int(m_Min.x - 1, m_Min.y);
            }

            public void Dispose()
            {
            }
        }

        public static bool operator ==(RectInt lhs, RectInt rhs) => lhs.Equals(rhs);
        public static bool operator !=(RectInt lhs, RectInt rhs) => !lhs.Equals(rhs);

        public bool Equals(RectInt other)
        {
            return m_XMin == other.m_XMin && m_YMin == other.m_YMin && m_Width == other.m_Width && m_Height == other.m_Height;
        }

        public override bool Equals(object other) => other is RectInt r && Equals(r);
        public override int GetHashCode() => HashCode.Combine(m_XMin, m_YMin, m_Width, m_Height);

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "(x:{0}, y:{1}, width:{2}, height:{3})", m_XMin, m_YMin, m_Width, m_Height);
        }
    }
}
