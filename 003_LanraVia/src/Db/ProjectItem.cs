using SQLite;

namespace LanraVia.Db
{
    /// <summary>
    /// A mark shown in a map window of a project: its UID relative to the databases folder, the
    /// window, its place in the window's list and whether it is shown. The first map of a window
    /// also keeps the view (center, altitude, world mode).
    /// </summary>
    public partial class ProjectItem : IMark
    {
        /// <summary>
        /// The condition of the items of one project, {0} being the project id.
        /// </summary>
        public static string CursorWhere => "ParentId = {0}";

        public static string CursorOrder => "MapwindowIndex, OrderNr";

        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        /// <summary>
        /// The id of the project.
        /// </summary>
        [Indexed, Column("ParentId")]
        public int IdParent { get; set; }
        [Column("OrderNr")]
        public int Pos { get; set; }
        public string Name { get; set; }
        public string Info { get; set; }
        public int Flags { get; set; }
        public string RelativeUid { get; set; }
        public int MapwindowIndex { get; set; }
        public bool Visible { get; set; }
        public int ItemType { get; set; }
        public double Lat { get; set; }
        public double Lon { get; set; }
        public double Alt { get; set; }
        public LanraVia.Maps.Worldmodes Worldmode { get; set; }

        /// <summary>
        /// The place in the map window's list, counted from 1.
        /// </summary>
        [Ignore]
        public int RowMapPosition => Pos + 1;

        [Ignore]
        public int IdCat { get => IdParent; set => IdParent = value; }
        [Ignore]
        public string Source { get => RelativeUid; set => RelativeUid = value; }
        [Ignore]
        public string Summary { get; set; }
        [Ignore]
        public Links Links { get; set; }

        [Ignore]
        public ProjectItem Clone => (ProjectItem)MemberwiseClone();

        IMark IMark.Clone => Clone;
    }
}
