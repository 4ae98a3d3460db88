using Eto.Drawing;
using LanraVia.Db;
using BelviVo.UI.Icons;

namespace BelviVo.UI.Xplorer
{
    /// <summary>
    /// Images of a given size, for rows taller than the standard icons.
    /// </summary>
    public partial class GridImages
    {
        public static Image GetImageForMarkEx(IMarkEx markex, Size size)
        {
            return Fit(GetImageForMark(markex?.Mark), size);
        }

        /// <summary>
        /// A project entry that stands for a database gets the database file icon of the state.
        /// </summary>
        public static Image GetImageForDbItem(DbItemState state, ProjectItem item, Size size)
        {
            string name = state == DbItemState.Error ? "file_Err" : state == DbItemState.Open ? "file_Open" : "file";
            return Fit(IconFactory.GetXplorerBitmap(name), size);
        }

        static Image Fit(Image image, Size size)
        {
            return image == null ? null : new Bitmap(image, size.Width, size.Height, ImageInterpolation.High);
        }
    }
}
