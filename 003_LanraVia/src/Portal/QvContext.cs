namespace LanraVia.Portal
{
    public class QvContext
    {
        /// <summary>
        /// A button of the search controls.
        /// </summary>
        public class IFu : Eto.Forms.Button
        {
        }
    }
}
