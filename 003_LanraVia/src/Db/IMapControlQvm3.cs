using System.Collections.Generic;
using System.Threading.Tasks;
using LanraVia.Geo;
using LanraVia.Maps;
using LanraVia.Maps.MapHelpers;

namespace LanraVia.Db
{
    /// <summary>
    /// A map window as the program uses it: what it shows, where it looks and the marks in it.
    /// </summary>
    public interface IMapControlQvm3
    {
        /// <summary>
        /// Commands that reach behind the map window, for example to its view.
        /// </summary>
        object PerformCommand(Commands command, params object[] args);

        ReportProgressDelegate ReportProgress { get; set; }

        Worldmodes Worldmode { get; set; }

        float Zoom { get; set; }

        float AltWorld { get; set; }

        Coordinate Center { get; set; }

        float ViewDirection { get; set; }

        Coordinate MyLocation { set; }

        Coordinate CursorLocation { get; set; }

        LocationArea CurrentVisibleMapDetail { get; set; }

        List<IMarkEx> GetLoadedMarks(EnumsConsts.eDatatypes datatype);

        Task AddMark(IMarkEx mark);

        Task<bool> AddSelection(Selection selection);

        void UpdateMark(IMarkEx item, WhatsChanging whats);

        void UpdateMarks(Selection marks, WhatsChanging whats);

        void RemoveMark(IMarkEx mark);

        Task RemoveSelection(Selection selection);

        bool ContainsMark(IMarkEx mark);

        /// <summary>
        /// Shows the area of the selection.
        /// </summary>
        void ZoomTo(Selection selection);

        void Resume();

        void Close();
    }
}
