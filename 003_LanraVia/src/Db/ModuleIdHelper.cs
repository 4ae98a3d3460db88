namespace LanraVia.Db
{
    public static class ModuleIdHelper
    {
        /// <summary>
        /// The key has the form of a module id: a positive whole number.
        /// </summary>
        public static bool IsModuleId(string a_key)
        {
            return int.TryParse(a_key, System.Globalization.NumberStyles.None, System.Globalization.CultureInfo.InvariantCulture, out int id) && id > 0;
        }
    }
}
