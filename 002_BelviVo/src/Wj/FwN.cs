namespace Wj
{
    /// <summary>
    /// Whole-number size; UZP and qZk read and write the height. The layout (width, height) is
    /// that of the native size record.
    /// </summary>
    public struct FwN
    {
        private int _width;
        private int _height;

        public FwN(int width, int height)
        {
            _width = width;
            _height = height;
        }

        public int Width
        {
            get { return _width; }
            set { _width = value; }
        }

        public int UZP()
        {
            return _height;
        }

        public void qZk(int height)
        {
            _height = height;
        }

        /// <summary>
        /// True only when both dimensions are exactly zero.
        /// </summary>
        public bool nZd()
        {
            return _width == 0 && _height == 0;
        }

        public static bool operator ==(FwN a, FwN b)
        {
            return a._width == b._width && a._height == b._height;
        }

        public static bool operator !=(FwN a, FwN b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return obj is FwN other && this == other;
        }

        public override int GetHashCode()
        {
            return System.HashCode.Combine(_width, _height);
        }

        public override string ToString()
        {
            return _width + " x " + _height;
        }
    }
}
