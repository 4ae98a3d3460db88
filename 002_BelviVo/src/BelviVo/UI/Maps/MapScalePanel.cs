using System.Threading.Tasks;
using LanraVia.Geo;
using SylaNor;
using SylaNor.Maps.Dashboard;
using Wj;

namespace BelviVo.UI.Maps
{
    /// <summary>
    /// Dashboard panel at the bottom centre of the map that shows the scale of the view.
    /// </summary>
    public class MapScalePanel : DashTextPanel
    {
        public MapScalePanel()
        {
            _foreColor = H3X<byte>.bP5();
            _backColor = H3X<byte>.bPs();
            Allign = PanelAllign.CenterHorizontally | PanelAllign.DynamicWidth | PanelAllign.DynamicHeight | PanelAllign.CenterTextHorizontally;
            X = 0;
            Y = 0;
            Width = 120;
            Height = 20;
            FontSize = 11;
        }

        public override DashElement Element => DashElement.Scale;

        /// <summary>
        /// parameter[0] is the denominator of the scale, e.g. 25000 for 1:25000.
        /// </summary>
        public override Task SetData(params object[] parameter)
        {
            if (parameter?.Length > 0 && parameter[0] is int scale)
                ttT(Units.ToStringMapscale(scale) + "\n" + Units.MapScaleLegend(scale));
            return Task.CompletedTask;
        }
    }
}
