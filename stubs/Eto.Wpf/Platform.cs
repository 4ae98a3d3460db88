// Stand-in for Platform of Eto.Platform.Wpf, Eto's WPF platform (not served here; on Windows the
// real package takes its place): it registers no handlers, so no Eto control can be created on it.
namespace Eto.Wpf
{
    public class Platform : Eto.Platform
    {
        public override string ID => "Wpf";
    }
}
