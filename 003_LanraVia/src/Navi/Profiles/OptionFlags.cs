using System;

namespace LanraVia.Navi.Profiles
{
    [Flags]
    public enum OptionFlags
    {
        CAR = 1 << 0,
        Car = 1 << 1,
        ExpressMap = 1 << 2,
        Itinero4 = 1 << 3,
        PEDEST = 1 << 4,
        SHORTEST = 1 << 5,
        AnzeigeFahren = 1 << 6,
        Bicycle = 1 << 7,
        FASTEST = 1 << 8,
        Fastest = 1 << 9,
        Innenstadt = 1 << 10,
        MAPSFORGE = 1 << 11,
        OL21167 = 1 << 12,
        OL22522 = 1 << 13,
        OL42221 = 1 << 14,
        Ors = 1 << 15,
        OrsPreview = 1 << 16,
        Pedestrian = 1 << 17,
        RoutingCar = 1 << 18,
        RoutingCarFunctional = 1 << 19,
        RoutingNoSubscription = 1 << 20,
        VectorScout = 1 << 21,
        VectorW2 = 1 << 22,
        Wetter = 1 << 23
    }
}
