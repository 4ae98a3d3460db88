namespace LanraVia.Db
{
    /// <summary>
    /// A record of a database table: waypoint, route, track, map, photo, drawing, category, file,
    /// folder... Every record has an id, the id of its category and a name.
    /// </summary>
    public interface IMark
    {
        int Id { get; set; }
        int IdCat { get; set; }
        string Name { get; set; }
        string Info { get; set; }
        int Flags { get; set; }
        string Source { get; set; }
        string Summary { get; set; }
        Links Links { get; set; }

        /// <summary>
        /// A copy of the record's fields (a new object, same id).
        /// </summary>
        IMark Clone { get; }

        /// <summary>
        /// The file the record stands for (a database, map or photo file...).
        /// </summary>
        string FilePath => Source;

        /// <summary>
        /// The draw order of a map or drawing among the layers of a map window.
        /// </summary>
        int Layer { get => 0; set { } }

        /// <summary>
        /// The stars the user gave the record (0 to 5).
        /// </summary>
        int Rating { get => 0; set { } }

        /// <summary>
        /// The comment of a route; other records have none.
        /// </summary>
        string Comment { get => null; set { } }

        /// <summary>
        /// When the record was moved to the trash bin; null for a record that is not in it.
        /// </summary>
        System.DateTime? DateDeleted { get => null; set { } }
    }
}
