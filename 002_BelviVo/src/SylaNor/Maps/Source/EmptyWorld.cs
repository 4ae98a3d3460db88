/*
 * A vector map source that holds only a projection and a bounding box. The constructor sets them
 * to a SimpleLatLon projection and the world-wide LocationArea, and both can be replaced through
 * their setters. Xp0 returns the world area in a one-element list.
 */
using LanraVia.Geo;
using LanraVia.Maps;
using LanraVia.Maps.Projection;
using System.Collections.Generic;

namespace SylaNor.Maps.Source
{
    public class EmptyWorld : VectorMapSource
    {
        private IMapProjection _projection;
        private LocationArea _boundingbox;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public EmptyWorld()
        {
            // These are only starting values, since either setter can later replace them.
            _projection = new SimpleLatLon();
            _boundingbox = LocationArea.World;
            DrawOrder = 0;
        }

        public IMapProjection ProjectionMap
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return _projection;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                _projection = value;
            }
        }

        public override LocationArea Boundingbox
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return _boundingbox;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                // The value is stored as given, with no check, so the getter returns whatever was
                // last assigned.
                _boundingbox = value;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public List<LocationArea> Xp0()
        {
            // A new list is built on each call, so a caller that changes it does not affect other
            // callers.
            return new List<LocationArea>(1)
            {
                LocationArea.World
            };
        }
    }
}
