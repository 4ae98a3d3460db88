/*
 * Wraps a two-dimensional array with a qwJ region, so ciD and gij index relative to the region's
 * origin with the row first.
 */
using System;
using System.Reflection;

namespace Wj
{
    [DefaultMember("Item")]
    public partial class O1b<c1J>
    {
        private c1J[,] data;

        private qwJ region;

        public c1J[,] li8()
        {
            return data;
        }

        private void SetData(c1J[,] a)
        {
            data = a;
        }

        public qwJ Sim()
        {
            return region;
        }

        private void SetRegion(qwJ a)
        {
            region = a;
        }

        public c1J ciD(int a, int b)
        {
            // With region X=2 and Y=3, ciD(1,4) reads data[4,6].
            return li8()[Sim().Y + a, Sim().X + b];
        }

        public void gij(int a, int b, c1J i1R)
        {
            li8()[Sim().Y + a, Sim().X + b] = i1R;
        }

        public static implicit operator O1b<c1J>(c1J[,] a)
        {
            return new O1b<c1J>(a);
        }

        public override bool Equals(object a)
        {

            O1b<c1J> b = a as O1b<c1J>;

            if ((object)b == null)
                return false;

            // Arrays do not override Equals, so this compares references, and wrappers over
            // separate arrays with equal contents are unequal.
            if (!this.li8().Equals(b.li8()))
                return false;

            qwJ i = this.Sim();

            if (!i.Equals(b.Sim()))
                return false;

            return true;
        }

        public override int GetHashCode()
        {
            // Combines the array's reference hash with the region's hash, consistent with Equals.
            return li8().GetHashCode() ^ Sim().GetHashCode();
        }
    }
}
