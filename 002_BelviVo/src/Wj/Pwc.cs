using System;

namespace Wj
{
    /// <summary>
    /// Fractional rectangle: X and Y are the top-left corner; FIY and VIJ read and write the
    /// height; NI2 is the right edge and PIR the bottom edge.
    /// </summary>
    public struct Pwc
    {
        private float _x;
        private float _y;
        private float _width;
        private float _height;

        public static readonly Pwc xZl;

        public Pwc(float x, float y, float width, float height)
        {
            _x = x;
            _y = y;
            _width = width;
            _height = height;
        }

        public Pwc(Qwb location, qwA size)
            : this(location.X, location.Y, size.Width, size.bZG())
        {
        }

        public float X
        {
            get { return _x; }
            set { _x = value; }
        }

        public float Y
        {
            get { return _y; }
            set { _y = value; }
        }

        public float Width
        {
            get { return _width; }
            set { _width = value; }
        }

        public Qwb Location
        {
            get { return new Qwb(_x, _y); }
        }

        public float FIY()
        {
            return _height;
        }

        public void VIJ(float height)
        {
            _height = height;
        }

        public float JI8()
        {
            return _y;
        }

        public float NI2()
        {
            return _x + _width;
        }

        public float PIR()
        {
            return _y + _height;
        }

        /// <summary>
        /// The intersection of two rectangles, or the empty rectangle when they do not overlap.
        /// </summary>
        public static Pwc qI3(Pwc a, Pwc b)
        {
            float left = Math.Max(a._x, b._x);
            float right = Math.Min(a.NI2(), b.NI2());
            float top = Math.Max(a._y, b._y);
            float bottom = Math.Min(a.PIR(), b.PIR());
            if (right >= left && bottom >= top)
            {
                return new Pwc(left, top, right - left, bottom - top);
            }
            return xZl;
        }

        public void LIx(Pwc other)
        {
            this = qI3(this, other);
        }

        public static implicit operator Pwc(qwJ r)
        {
            return new Pwc(r.X, r.Y, r.Width, r.La8());
        }

        public override string ToString()
        {
            return "{X=" + _x + ",Y=" + _y + ",Width=" + _width + ",Height=" + _height + "}";
        }
    }
}
