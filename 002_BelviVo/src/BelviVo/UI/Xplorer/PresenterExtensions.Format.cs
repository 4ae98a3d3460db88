using LanraVia.Geo;

namespace BelviVo.UI.Xplorer
{
    /// <summary>
    /// How the columns show their values, in the user's units.
    /// </summary>
    public static partial class PresenterExtensions
    {
        static string FmtKmeters(double meters) => Units.ToStringDist(meters);

        static string FmtCourse(double degrees) => Units.ToStringCourse(degrees);

        static string FmtDuration(double seconds) => Units.ToStringDuration(seconds);

        /// <summary>
        /// The unit FmtDuration writes, for the column header.
        /// </summary>
        static string FmtDuration_Header() => "h:mm:ss";

        static string FmtBytes(long bytes) => Units.FormatSizeMem(bytes);

        static string FmtRating(int rating) => rating > 0 ? new string('*', rating) : "";

        /// <summary>
        /// A header text looked up by its key; without a table the key itself is shown.
        /// </summary>
        static string i18n(string key) => key;
    }
}
