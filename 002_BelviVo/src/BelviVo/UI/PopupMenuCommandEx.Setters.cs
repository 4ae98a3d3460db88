using Eto.Drawing;
namespace BelviVo.UI;
public partial class PopupMenuCommandEx
{
    public void SetText(string text)
    {
        Text = text;
    }

    /// <summary>
    /// Takes the menu text from a string resource.
    /// </summary>
    public void FromStringResources(string text)
    {
        Text = text;
    }

    public void SetImage(Image image)
    {
        Image = image;
    }

    /// <summary>
    /// Ties the command to an edition feature and applies the current edition at once.
    /// </summary>
    public void SetAllowedDatatypes(Wj.Qjd allowed)
    {
        AllowedInitially = allowed;
    }
}
