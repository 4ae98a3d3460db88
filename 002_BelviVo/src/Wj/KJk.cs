using Eto.Drawing;

namespace Wj
{
    /// <summary>
    /// Images from the embedded resources of the program.
    /// </summary>
    public static class KJk
    {
        /// <summary>
        /// Loads the resource as an icon (all its sizes) or as a single bitmap.
        /// </summary>
        public static Image LFF(string resourceName, bool asIcon)
        {
            var assembly = typeof(KJk).Assembly;
            return asIcon ? Icon.FromResource(resourceName, assembly) : Bitmap.FromResource(resourceName, assembly);
        }
    }
}
