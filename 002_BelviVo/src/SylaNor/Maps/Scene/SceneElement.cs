/*
 * Holds one drawable element's coordinates and style, plus a comparer that orders elements for
 * drawing.
 */
using System.Collections.Generic;
using LanraVia.Qmv;

namespace SylaNor.Maps.Scene
{
    public class SceneElement
    {
        public float[] x;
        public float[] y;

        public SingleStyle Style { get; set; }

        public int Draworder { get; set; }

        public string Label { get; set; }
    }

    internal class ElementComparer : IComparer<SceneElement>
    {
        /// <summary>
        /// Sorts ascending, so lower Draworder comes first. Ties return 0, so an unstable sort may
        /// reorder them.
        /// </summary>
        public int Compare(SceneElement a, SceneElement b)
        {
            if (a.Draworder > b.Draworder)
            {
                return 1;
            }

            if (a.Draworder < b.Draworder)
            {
                return -1;
            }

            return 0;
        }
    }
}
