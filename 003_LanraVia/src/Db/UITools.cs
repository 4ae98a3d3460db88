namespace LanraVia.Db
{
    public class UITools
    {
        /// <summary>
        /// Style names of the small metro buttons.
        /// </summary>
        public static class UIMETROTINY
        {
            public const string ViewBtnText = "MetroTiny.ViewBtnText";
        }
    }
}
