using System.Threading.Tasks;
using Eto.Forms;
using SylaNor.Maps;
using SylaNor.Maps.Export;

namespace LanraVia
{
    public interface IDestination
    {
        Control ParameterControl { get; }

        Task PrepareExport(MapExportParameter parameter, IMapControlQvx1 mapcontrol);

        Task Export(IMapControlQvx1 mapcontrol);

        bool P1d0(out string error);

        bool c1dn(IMapControlQvx1 mapcontrol, out string error);
    }
}
