using System.Threading.Tasks;
using LanraVia.Geo;
using LanraVia.Maps;
using eDatatypes = LanraVia.Db.EnumsConsts.eDatatypes;

namespace LanraVia.Db
{
    /// <summary>
    /// A record as the program works with it: the record (Mark), the database it belongs to
    /// (Viewmodel, null for a new or temporary record) and its state in the views.
    /// </summary>
    public interface IMarkEx
    {
        IMark Mark { get; set; }
        ViewModel Viewmodel { get; set; }
        eDatatypes Datatype { get; }
        /// <summary>
        /// Not shown in the maps.
        /// </summary>
        bool Hidden { get; set; }
        /// <summary>
        /// Where the mouse hit the mark in the map.
        /// </summary>
        MouseHit MouseHit { get; set; }
        /// <summary>
        /// The name of the table the record goes to when it is saved in a new database; empty
        /// for the name of its datatype.
        /// </summary>
        string Name2 { get; set; }

        /// <summary>
        /// Writes the record into its database; a full save writes its points too.
        /// </summary>
        Task Save(bool a_full);

        /// <summary>
        /// The points of a mark with points, as segments; null for other marks.
        /// </summary>
        Segments Track => null;

        LocationArea BoundingBox => null;

        /// <summary>
        /// The route must be calculated again.
        /// </summary>
        bool NeedRecalc { get => false; set { } }
        string Name => Mark?.Name;
        string Title => Mark?.Name;
        string Url => Mark?.Source;
        string Path => Viewmodel?.Path;
        bool IsVisible => !Hidden;
        int Rating => Mark?.Rating ?? 0;
        /// <summary>
        /// The record the rating is given to.
        /// </summary>
        IMark Rateable => Mark;
        bool IsActivated => !Hidden;
        bool HasActivity => false;
        object Image => null;
        /// <summary>
        /// The id of the point of interest the record shows, 0 if none.
        /// </summary>
        long ID => 0;
        /// <summary>
        /// The distance and direction to the record from the centre of a search; null when none
        /// was measured.
        /// </summary>
        MarkVector Vector { get => MarkVector.Of(this); set => MarkVector.Set(this, value); }
        /// <summary>
        /// Identifies the record in its table: the database, the datatype and the id.
        /// </summary>
        string RecordPositionInTable => (Viewmodel?.Path ?? "") + "|" + Datatype + "|" + (Mark?.Id ?? 0);
    }
}
