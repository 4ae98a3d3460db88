namespace LanraVia.Db
{
    /// <summary>
    /// A button that shows an image (a symbol, a toolbar icon).
    /// </summary>
    public class IconButton : Eto.Forms.Button
    {
    }
}
