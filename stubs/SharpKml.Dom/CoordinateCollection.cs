// Replacement for CoordinateCollection of SharpKml.Dom: the coordinates of a geometry.
using System;
using System.Collections.ObjectModel;
using System.Linq;
using SharpKml.Base;

namespace SharpKml.Dom
{
    public class CoordinateCollection : Collection<Vector>
    {
        /// <summary>
        /// KML separates the coordinate tuples by white space.
        /// </summary>
        internal static CoordinateCollection Parse(string text)
        {
            var coordinates = new CoordinateCollection();
            foreach (string tuple in (text ?? "").Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
                coordinates.Add(Vector.Parse(tuple));
            return coordinates;
        }

        public override string ToString()
        {
            return string.Join(" ", this.Select(v => v.ToString()));
        }
    }
}
