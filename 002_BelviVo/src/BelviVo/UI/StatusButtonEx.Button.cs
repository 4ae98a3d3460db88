using Eto.Forms;
using LanraVia.Db;
namespace BelviVo.UI;
public partial class StatusButtonEx
{
    /// <summary>
    /// Hides or shows the command's toolbar button; the edition rules may still keep it hidden.
    /// </summary>
    public bool Visible
    {
        get
        {
            return _visible;
        }
        set
        {
            _visible = value;
            if (Button != null)
            {
                Button.Visible = value;
            }
        }
    }

    /// <summary>
    /// The shortcut in its text form, for example "Ctrl+S".
    /// </summary>
    public string KeyBindingEx
    {
        get
        {
            return Shortcuts.GetKeyString(Shortcut);
        }
        set
        {
            Shortcut = Shortcuts.Parse(value);
        }
    }

    /// <summary>
    /// The toolbar button of the command in the given group; clicking it runs the command.
    /// </summary>
    private StatusButton GRz(string group)
    {
        var button = new StatusButton(Image) { Tag = group };
        button.Click += (s, e) => Execute();
        return button;
    }
}
