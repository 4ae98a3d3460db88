/*
 * Turns an O1b's data and region into a j1N[,] through a J19 that is disposed afterward.
 */
namespace Wj
{
    public static class B1c
    {
        public static j1N[,] ziY<j1N>(this O1b<j1N> a) where j1N : struct
        {
            using (J19<j1N> tensor = Y6L.ATs<j1N>(a.li8(), a.Sim()))
                return apa.XTw<j1N>(tensor);
        }
    }
}
