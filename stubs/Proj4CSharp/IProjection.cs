// Replacement for IProjection of Proj4CSharp: a projection made from Proj4 parameters, with the
// served ProjNET coordinate system that projects with it.
using ProjNet.CoordinateSystems;

namespace Proj4CSharp
{
    public interface IProjection
    {
        /// <summary>
        /// The Proj4 parameters the projection was made from, in canonical spelling.
        /// </summary>
        string InitParameter { get; }

        CoordinateSystem CoordinateSystem { get; }
    }
}
