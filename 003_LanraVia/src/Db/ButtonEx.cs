namespace LanraVia.Db
{
    /// <summary>
    /// A push button of the detail pages and dialogs.
    /// </summary>
    public class ButtonEx : Eto.Forms.Button
    {
    }
}
