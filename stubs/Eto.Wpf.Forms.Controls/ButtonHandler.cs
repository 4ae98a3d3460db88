// Stand-in for ButtonHandler of Eto.Platform.Wpf: the WPF button behind an Eto button.
using swc = System.Windows.Controls;

namespace Eto.Wpf.Forms.Controls
{
    public class ButtonHandler : WidgetHandler<swc.Button, Eto.Forms.Button>
    {
        protected override swc.Button CreateControl() => new swc.Button();

        public string Text
        {
            get => Control.Content as string;
            set => Control.Content = value;
        }
    }
}
