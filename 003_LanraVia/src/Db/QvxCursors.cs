namespace LanraVia.Db
{
    /// <summary>
    /// The names of the map's own cursors (the names of Eto's cursor types where it has one).
    /// </summary>
    public static class QvxCursors
    {
        public const string Default = "Default";
        public const string Hand = "Pointer";
        public const string Waiting = "Wait";
    }
}
