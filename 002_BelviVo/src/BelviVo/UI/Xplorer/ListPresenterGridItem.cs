/*
 * Wraps a mark as a grid row. For a ProjectItem, the constructor resolves the referenced database
 * record through QvxApp.DatabaseFactory and sets the mark's name from that record, its info from
 * the record's database name and its summary from the mark's own source. Icon and StyleIcon choose
 * the row's images, and Represents matches rows to records.
 */
using Eto.Drawing;
using Eto.Forms;
using LanraVia.Db;

namespace BelviVo.UI.Xplorer
{
    public class ListPresenterGridItem : GridItem, IGridItemMark
    {
        IMark im;
        public IMark Mark
        {
            get { return this.im; }
            private set { this.im = value; }
        }

        public IMarkEx Original;

        public ListPresenterGridItem(IMark mark)
        {
            Mark = mark;
            if (mark is ProjectItem)
            {
                var uid = UID.Create((mark as ProjectItem).RelativeUid, QvxApp.DatabaseFactory);
                Original = QvxApp.DatabaseFactory.CreateFromUid(uid, out var _);

                // If the uid does not resolve, Original is null and the mark's name becomes null.
                Mark.Name = Original?.Mark.Name;
                mark.Info = DbHelper.GetDatabaseName(Original, true);
                mark.Summary = Mark.Source;
            }
        }

        public string NameTest => Mark.Name;

        /// <summary>
        /// True when the row shows the record of the mark (the same object, or the same id in a
        /// record of the same kind).
        /// </summary>
        public bool Represents(IMarkEx markex)
        {
            var mark = markex?.Mark;
            if (mark == null || Mark == null)
                return false;
            // An Id of 0 never matches by id, so such records match only when they are the same
            // object.
            return ReferenceEquals(mark, Mark) || (mark.Id != 0 && mark.Id == Mark.Id && mark.GetType() == Mark.GetType());
        }

        int index;
        internal int IndexOf
        {
            get { return index; }
            set { index = value; }
        }

        protected virtual Eto.Drawing.Image Icon
        {
            get
            {
                // A resolved record takes precedence over the mark's own kind when choosing the
                // icon.
                if (Original != null)
                    return GridImages.GetImageForMarkEx(Original.Mark as IMarkEx, new Size(30, 30));

                if (Mark.IsStandardDb())
                    return GridImages.GetImageForDbItem(DbItemState.Closed, Mark as ProjectItem, new Size(30, 28));

                return GridImages.GetImageForMark(Mark);
            }
        }

        protected virtual Eto.Drawing.Image StyleIcon
        {
            get
            {
                // Only these five kinds get a 16-point style bitmap; every other row has no style
                // icon.
                if (Mark is DrawingEntity || Mark is Track || Mark is Route || Mark is Waypoint || Mark is RouteWaypoint)
                    return QvxApp.StyleFactory.GetBitmap(Mark as IMarkStyle, 16.0f, "");

                return null;
            }
        }
    }
}
