/*
 * Runs a callback over a grid of positions, with rows in parallel through Parallel.For and columns
 * in order within each row, passing the position in an x1p.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Wj
{
    public static class i11
    {
        public static void ci2<g1w>(this object a, Action<x1p, g1w[,]> b, int c, int d)
        {
            // Cast once before any work; a non-null a of another type throws InvalidCastException.
            g1w[,] array = (g1w[,])a;
            Ii4((x1p thread) =>
            {
                b(thread, array);
            },
            c, d);
        }

        public static void Ii4(Action<x1p> a, int b, int c)
        {
            Parallel.For(0, c, (int j) =>
            {
                x1p j_ = default(x1p);
                {
                    j_.wiw = j;
                }
                for (int i = 0; i < b; ++i)
                {
                    j_.fiB = i;
                    a(j_);
                }
            });
        }
    }
}
