namespace Wj
{
    /// <summary>
    /// Push button; its members are those of the Eto button.
    /// </summary>
    public class IFu : Eto.Forms.Button
    {
    }
}
