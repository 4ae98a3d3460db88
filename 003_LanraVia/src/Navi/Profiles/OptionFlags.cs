using System;

namespace LanraVia.Navi.Profiles
{
    /// <summary>
    /// Vehicle, optimisation and routing engine of a routing profile (several names stand for
    /// one flag), and the flags of the drawing layers that go with an edition's maps.
    /// </summary>
    [Flags]
    public enum OptionFlags
    {
        None = 0,
        Car = 1 << 0,
        CAR = Car,
        Bicycle = 1 << 1,
        Pedestrian = 1 << 2,
        PEDEST = Pedestrian,
        Fastest = 1 << 4,
        FASTEST = Fastest,
        SHORTEST = 1 << 5,
        Itinero4 = 1 << 8,
        Ors = 1 << 9,
        OrsPreview = 1 << 10,
        MAPSFORGE = 1 << 11,
        VectorScout = 1 << 12,
        VectorW2 = 1 << 13,
        RoutingCar = 1 << 14,
        RoutingCarFunctional = 1 << 15,
        RoutingNoSubscription = 1 << 16,
        OL21167 = 1 << 17,
        OL22522 = 1 << 18,
        OL42221 = 1 << 19,
        ExpressMap = 1 << 24,
        AnzeigeFahren = 1 << 25,
        Innenstadt = 1 << 26,
        Wetter = 1 << 27
    }
}
