using System.Threading.Tasks;
using LanraVia.Geo;
using Wj;

namespace SylaNor.Maps.Dashboard
{
    /// <summary>
    /// Shows the scale of the map view, as what one centimetre on the screen is on the ground.
    /// </summary>
    public class MapScalePanel : DashTextPanel
    {
        public override DashElement Element => DashElement.Scale;

        public MapScalePanel()
        {
            _foreColor = H3X<byte>.bP5();
            _backColor = H3X<byte>.bPs();
            Allign = PanelAllign.Right | PanelAllign.DynamicWidth | PanelAllign.DynamicHeight;
            X = 0;
            Y = 0;
            Width = 100;
            Height = 20;
            FontSize = 11;
        }

        /// <summary>
        /// parameter[0] is the scale number n of 1:n; 0 when the view has no scale, which clears
        /// the text.
        /// </summary>
        public override Task SetData(params object[] parameter)
        {
            int scale = parameter.Length > 0 && parameter[0] is int n ? n : 0;
            SetText(scale > 0 ? Units.MapScaleLegend(scale) : "");
            return Task.CompletedTask;
        }
    }
}
