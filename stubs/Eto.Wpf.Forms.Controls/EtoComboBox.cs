// Stand-in for EtoComboBox of Eto.Platform.Wpf: the WPF combo box behind an Eto combo box.
using swc = System.Windows.Controls;

namespace Eto.Wpf.Forms.Controls
{
    public class EtoComboBox : swc.ComboBox
    {
    }
}
