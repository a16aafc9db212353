// Stand-in for UnityEngine's Rect (Unity can't run here): 2D rectangle stored as public x/y/width/height fields, with Unity's min/max/center/Contains/Overlaps/MinMaxRect.
using System;
using System.Globalization;

namespace UnityEngine
{
    /// <summary>
    /// Every derived property (position, size, center, min, max and the four edges) reads and
    /// writes the four public fields directly, so nothing is cached and the fields may be set in
    /// any order. The allowInverse overloads of Contains and Overlaps first pass each rectangle
    /// through Positive, which moves x or y to the far edge and makes a negative width or height
    /// positive. Equals, == and GetHashCode compare the four fields exactly.
    /// </summary>
    [Serializable]
    public struct Rect : IEquatable<Rect>, IFormattable
    {
        // Unity keeps these as m_XMin/m_YMin/m_Width/m_Height behind properties of these names; fields keep the same API for callers.
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
        public Rect(Vector2 position, Vector2 size) { x = position.x; y = position.y; width = size.x; height = size.y; }
        public Rect(Rect source) { x = source.x; y = source.y; width = source.width; height = source.height; }

        public static Rect zero => new Rect(0f, 0f, 0f, 0f);

        public static Rect MinMaxRect(float xmin, float ymin, float xmax, float ymax) => new Rect(xmin, ymin, xmax - xmin, ymax - ymin);

        public void Set(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }

        public Vector2 position
        {
            get => new Vector2(x, y);
            set { x = value.x; y = value.y; }
        }

        public Vector2 size
        {
            get => new Vector2(width, height);
            set { width = value.x; height = value.y; }
        }

        public Vector2 center
        {
            get => new Vector2(x + width / 2f, y + height / 2f);
            set { x = value.x - width / 2f; y = value.y - height / 2f; }
        }

        // xMin/yMin are x/y and xMax/yMax are x+width/y+height (not swapped for negative sizes).
        // Setting a min/max edge moves only that edge; the opposite edge stays put.
        public float xMin
        {
            get => x;
            set { float oldXMax = xMax; x = value; width = oldXMax - x; }
        }

        public float yMin
        {
            get => y;
            set { float oldYMax = yMax; y = value; height = oldYMax - y; }
        }

        public float xMax
        {
            get => x + width;
            set { width = value - x; }
        }

        public float yMax
        {
            get => y + height;
            set { height = value - y; }
        }

        public Vector2 min
        {
            get => new Vector2(xMin, yMin);
            set { xMin = value.x; yMin = value.y; }
        }

        public Vector2 max
        {
            get => new Vector2(xMax, yMax);
            set { xMax = value.x; yMax = value.y; }
        }

        // Half-open on the max side, as in Unity.
        public bool Contains(Vector2 point) => point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
        public bool Contains(Vector3 point) => Contains(new Vector2(point.x, point.y));

        // With allowInverse, a negative width/height is treated as extending the other way.
        public bool Contains(Vector3 point, bool allowInverse) => allowInverse ? Positive(this).Contains(point) : Contains(point);

        public bool Overlaps(Rect other)
            => other.xMax > xMin && other.xMin < xMax && other.yMax > yMin && other.yMin < yMax;

        public bool Overlaps(Rect other, bool allowInverse) => allowInverse ? Positive(this).Overlaps(Positive(other)) : Overlaps(other);

        /// <summary>
        /// For a negative width, Unity's Contains with allowInverse counts x itself as inside and x
        /// + width as outside. After this flip the stub does the opposite: x + width becomes the
        /// new x and is inside, and the old x becomes xMax and is outside. The same holds for
        /// height.
        /// </summary>
        static Rect Positive(Rect r)
        {
            if (r.width < 0f) { r.x += r.width; r.width = -r.width; }
            if (r.height < 0f) { r.y += r.height; r.height = -r.height; }
            return r;
        }

        public static Vector2 NormalizedToPoint(Rect rectangle, Vector2 normalizedRectCoordinates)
            => new Vector2(Mathf.Lerp(rectangle.x, rectangle.xMax, normalizedRectCoordinates.x), Mathf.Lerp(rectangle.y, rectangle.yMax, normalizedRectCoordinates.y));

        public static Vector2 PointToNormalized(Rect rectangle, Vector2 point)
            => new Vector2(Mathf.InverseLerp(rectangle.x, rectangle.xMax, point.x), Mathf.InverseLerp(rectangle.y, rectangle.yMax, point.y));

        public static bool operator ==(Rect lhs, Rect rhs) => lhs.Equals(rhs);
        public static bool operator !=(Rect lhs, Rect rhs) => !lhs.Equals(rhs);

        public bool Equals(Rect other) => x == other.x && y == other.y && width == other.width && height == other.height;
        public override bool Equals(object other) => other is Rect r && Equals(r);
        public override int GetHashCode() => x.GetHashCode() ^ (width.GetHashCode() << 2) ^ (y.GetHashCode() >> 2) ^ (height.GetHashCode() >> 1);

        public override string ToString() => ToString(null, null);
        public string ToString(string format) => ToString(format, null);
        public string ToString(string format, IFormatProvider formatProvider)
        {
            if (string.IsNullOrEmpty(format)) format = "F2";
            if (formatProvider == null) formatProvider = CultureInfo.InvariantCulture.NumberFormat;
            return "(x:" + x.ToString(format, formatProvider) + ", y:" + y.ToString(format, formatProvider)
                + ", width:" + width.ToString(format, formatProvider) + ", height:" + height.ToString(format, formatProvider) + ")";
        }
    }
}
