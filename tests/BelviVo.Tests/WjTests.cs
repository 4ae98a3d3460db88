using System.Collections.Generic;
using System.Runtime.InteropServices;
using Wj;
using Xunit;

namespace BelviVo.Tests
{
    public class WjTests
    {
        [Fact]
        public void ResizeToAspectClipsToTheTargetAndTrimsBackToTheAspect()
        {
            qwJ wide = new qwJ(0, 0, 200, 100);

            qwJ clipped = wide.ResizeToAspect(new qwJ(0, 0, 100, 80));
            qwJ trimmed = wide.ResizeToAspect(new qwJ(0, 0, 100, 80), true);

            Assert.Equal(new qwJ(0, 0, 100, 80), clipped);
            Assert.Equal(new qwJ(0, 0, 100, 50), trimmed);
        }

        [Fact]
        public void ExpandGrowsEverySideAndClipsOnlyToGivenBounds()
        {
            qwJ r = new qwJ(5, 5, 10, 10);

            Assert.Equal(new qwJ(3, 2, 14, 16), r.Expand(2, 3));
            Assert.Equal(new qwJ(3, 2, 12, 13), r.Expand(2, 3, new FwN(15, 15)));
            Assert.Equal(qwJ.mae, r.Expand(2, 3, new FwN(1, 1)));
        }

        [Fact]
        public void ContainsAndIntersectionLeaveOutTheFarEdges()
        {
            qwJ r = new qwJ(0, 0, 10, 10);

            Assert.True(r.Contains(0, 9));
            Assert.False(r.Contains(10, 5));
            Assert.True(r.FaI(new qwJ(9, 9, 5, 5)));
            Assert.False(r.FaI(new qwJ(10, 0, 5, 5)));
            Assert.Equal(new qwJ(-1, 2, 7, 6), new[] { new qwJ(2, 2, 4, 4), new qwJ(-1, 5, 2, 3) }.BoundingBox());
        }

        [Fact]
        public void TryMoveWithinShiftsIntoTheBoundsOrReportsTooLarge()
        {
            Assert.True(new qwJ(-5, 12, 10, 10).TryMoveWithin(new FwN(20, 20), out qwJ moved));
            Assert.Equal(new qwJ(0, 10, 10, 10), moved);
            Assert.False(new qwJ(0, 0, 30, 10).TryMoveWithin(new FwN(20, 20), out _));
        }

        [Fact]
        public void FractionalOverlapAndAspectUseTheIntersection()
        {
            Pwc a = new Pwc(0, 0, 10, 10);

            Assert.Equal(0.25f, a.OverlapRatio(new Pwc(5, 5, 20, 20)));
            Assert.Equal(0f, a.OverlapRatio(new Pwc(20, 20, 5, 5)));
            Pwc matched = a.MatchAspectRatio(2f);
            Assert.Equal(new[] { -5f, 0f, 20f, 10f }, new[] { matched.X, matched.Y, matched.Width, matched.FIY() });
        }

        [Fact]
        public void PolylineGivesBoxLengthAndThePointAtADistance()
        {
            List<IntPoint> line = new List<IntPoint> { new IntPoint(0, 0), new IntPoint(10, 0), new IntPoint(10, 20) };

            Assert.Equal(new qwJ(0, 0, 10, 20), line.Ahe());
            Assert.Equal(30.0, line.nhC());
            Assert.Equal(new IntPoint(10, 5), line.lhN(15, out float angle));
            Assert.Equal(90f, angle);
            Assert.Equal(IntPoint.Empty, line.lhN(40, out _));
            Assert.Equal(qwJ.mae, new List<IntPoint>().Ahe());
        }

        [Fact]
        public void FlipAndTransposeTurnPixelArrays()
        {
            int[,] pixels = { { 1, 2, 3 }, { 4, 5, 6 } };

            Assert.Equal(new[,] { { 4, 5, 6 }, { 1, 2, 3 } }, GpV.gTj(pixels, ept.Vertical));
            Assert.Equal(new[,] { { 6, 5, 4 }, { 3, 2, 1 } }, GpV.gTj(pixels, ept.Both));
            Assert.Equal(new[,] { { 4, 1 }, { 5, 2 }, { 6, 3 } }, GpV.gTj(GpV.JTO(pixels), ept.Horizontal));
        }

        [Fact]
        public void AreaViewAndAreaConversionAddressTheArrayRows()
        {
            int[,] pixels = { { 1, 2, 3, 4 }, { 5, 6, 7, 8 }, { 9, 10, 11, 12 } };
            qwJ area = new qwJ(1, 1, 2, 2);

            using (J19<int> view = Y6L.ATs<int>(pixels, area))
            {
                Assert.Equal(new FwN(2, 2), view.Size);
                Assert.Equal(16, view.Stride);
                Assert.Equal(6, Marshal.ReadInt32(view.ImageData));
                Assert.Equal(11, Marshal.ReadInt32(view.GetData(1, 1)));
            }
            Assert.Equal(new long[,] { { 60, 70 }, { 100, 110 } }, YpY.kTf(pixels, (int p, ref long t) => t = p * 10L, area));
        }
    }
}
