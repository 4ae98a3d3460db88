namespace SylaNor.Maps
{
    /// <summary>
    /// Names of the map cursors, as the map control loads them.
    /// </summary>
    public static class Icons
    {
        public static string PointerTrack => nameof(PointerTrack);
    }
}
