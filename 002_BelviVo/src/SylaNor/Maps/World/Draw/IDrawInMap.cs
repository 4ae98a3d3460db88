using System.Collections.Generic;
using System.Threading.Tasks;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Maps;

namespace SylaNor.Maps.World.Draw
{
    /// <summary>
    /// A tool that edits marks in the map with the mouse (append, insert, move, delete, cut,
    /// join, select).
    /// </summary>
    public interface IDrawInMap
    {
        bool IsActive { get; set; }

        /// <summary>
        /// Cursor shown while the tool is active.
        /// </summary>
        string CursorName { get; }

        /// <summary>
        /// True if the tool can take a point given from outside the map (UsePointCommandLabel).
        /// </summary>
        bool CanUsePoint { get; }

        string UsePointCommandLabel { get; }

        /// <summary>
        /// Handles a mouse event on the marks under the mouse; true if the tool used it.
        /// </summary>
        Task<bool> HandleMouseAsync(CurrentMouseKeysStatus mouse, Coordinate coo, List<IMarkEx> objects, Rubberband rubberband, Magnet magnet);

        /// <summary>
        /// True if the tool can work on these marks.
        /// </summary>
        bool CanWorkOn(List<IMarkEx> objects) => false;

        /// <summary>
        /// Starts the tool on these marks at the coordinate, as one click.
        /// </summary>
        Task StartAsync(List<IMarkEx> objects, Rubberband rubberband, Magnet magnet, Coordinate coo) => Task.CompletedTask;
    }
}
