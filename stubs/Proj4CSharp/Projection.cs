// Replacement for the projections of Proj4CSharp: holds the parameters and the ProjNET
// coordinate system made from them.
using ProjNet.CoordinateSystems;

namespace Proj4CSharp
{
    internal class Projection : IProjection
    {
        public Projection(string initParameter, CoordinateSystem coordinateSystem)
        {
            InitParameter = initParameter;
            CoordinateSystem = coordinateSystem;
        }

        public string InitParameter { get; }

        public CoordinateSystem CoordinateSystem { get; }
    }
}
