using System;

namespace Wj
{
    /// <summary>
    /// Whole-number rectangle: X and Y are the top-left corner; La8 and gaV read and write the
    /// height. Right (Aag) and bottom (ca2) lie just outside it.
    /// </summary>
    public struct qwJ
    {
        private int _x;
        private int _y;
        private int _width;
        private int _height;

        public static readonly qwJ mae;

        public qwJ(int x, int y, int width, int height)
        {
            _x = x;
            _y = y;
            _width = width;
            _height = height;
        }

        /// <summary>
        /// The size of the rectangle.
        /// </summary>
        public static implicit operator LanraVia.Maps.Size<int>(qwJ rectangle)
        {
            return new LanraVia.Maps.Size<int>(rectangle.Width, rectangle.Height);
        }

        public qwJ(IntPoint location, FwN size)
            : this(location.X, location.Y, size.Width, size.UZP())
        {
        }

        /// <summary>
        /// The rectangle between the given left, top, right and bottom edges.
        /// </summary>
        public static qwJ hai(int left, int top, int right, int bottom)
        {
            return new qwJ(left, top, right - left, bottom - top);
        }

        public int X
        {
            get { return _x; }
            set { _x = value; }
        }

        public int Y
        {
            get { return _y; }
            set { _y = value; }
        }

        public int Width
        {
            get { return _width; }
            set { _width = value; }
        }

        public int Height
        {
            get { return _height; }
            set { _height = value; }
        }

        public int La8()
        {
            return _height;
        }

        public void gaV(int height)
        {
            _height = height;
        }

        public int GetHeight()
        {
            return _height;
        }

        public int paH()
        {
            return _x;
        }

        public int kaB()
        {
            return _y;
        }

        public int Aag()
        {
            return _x + _width;
        }

        public int ca2()
        {
            return _y + _height;
        }

        public float CenterY()
        {
            return _y + _height / 2f;
        }

        public bool Contains(int x, int y)
        {
            return _x <= x && x < Aag() && _y <= y && y < ca2();
        }

        /// <summary>
        /// True when the two rectangles share an area; touching edges do not count.
        /// </summary>
        public bool FaI(qwJ other)
        {
            return other._x < Aag() && _x < other.Aag() && other._y < ca2() && _y < other.ca2();
        }

        /// <summary>
        /// Replaces this rectangle by its intersection with the other; without one it becomes empty.
        /// </summary>
        public void faa(qwJ other)
        {
            int left = Math.Max(_x, other._x);
            int right = Math.Min(Aag(), other.Aag());
            int top = Math.Max(_y, other._y);
            int bottom = Math.Min(ca2(), other.ca2());
            this = right >= left && bottom >= top ? hai(left, top, right, bottom) : mae;
        }

        public static bool operator ==(qwJ a, qwJ b)
        {
            return a._x == b._x && a._y == b._y && a._width == b._width && a._height == b._height;
        }

        public static bool operator !=(qwJ a, qwJ b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return obj is qwJ other && this == other;
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(_x, _y, _width, _height);
        }

        public override string ToString()
        {
            return "{X=" + _x + ",Y=" + _y + ",Width=" + _width + ",Height=" + _height + "}";
        }
    }
}
