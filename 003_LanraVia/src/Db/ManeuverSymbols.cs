using LanraVia.Navi;

namespace LanraVia.Db
{
    public static class ManeuverSymbols
    {
        /// <summary>
        /// The folder of the maneuver symbols among the symbols.
        /// </summary>
        public const string Folder = "Maneuvers";

        /// <summary>
        /// The symbol of the maneuver: the one of its name in the folder of the maneuvers.
        /// </summary>
        public static string GetSymbol(eManeuver a_maneuver)
        {
            return Folder + "/" + a_maneuver;
        }
    }
}
