using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LanraVia.Maps;
using eDatatypes = LanraVia.Db.EnumsConsts.eDatatypes;

namespace LanraVia.Db
{
    /// <summary>
    /// A project with its items, read from the database on first use. The items of a map
    /// window: its first map keeps the view, an item without a UID keeps the cursor, the others
    /// are the marks shown.
    /// </summary>
    public class ProjectEx : IMarkEx
    {
        private List<ProjectItem> _items;

        public ProjectEx(Project a_mark, ViewModel a_viewmodel)
        {
            Mark = a_mark;
            Viewmodel = a_viewmodel;
        }

        /// <summary>
        /// A project with the items given (not read from the database); a_dbOperations finds
        /// the records of the items.
        /// </summary>
        public ProjectEx(Project a_mark, ViewModel a_viewmodel, List<ProjectItem> a_items, IDbOperations a_dbOperations)
            : this(a_mark, a_viewmodel)
        {
            _items = a_items;
            _dbOperations = a_dbOperations;
        }

        private IDbOperations _dbOperations;

        public Project Mark { get; set; }
        IMark IMarkEx.Mark { get => Mark; set => Mark = (Project)value; }
        public ViewModel Viewmodel { get; set; }
        public eDatatypes Datatype => eDatatypes.Project;
        public bool Hidden { get; set; }
        public MouseHit MouseHit { get; set; }
        public string Name2 { get; set; }

        public List<ProjectItem> Items
        {
            get
            {
                if (_items == null)
                    _items = Viewmodel != null && Mark.Id != 0 ? Viewmodel.GetChildren<ProjectItem>(Mark.Id) : new List<ProjectItem>();
                return _items;
            }
            set => _items = value;
        }

        /// <summary>
        /// Why records of items could not be read, by the last GetOriginalItem or GetMarks.
        /// </summary>
        public string LoadError { get; private set; }

        private IDbOperations DbOperations => _dbOperations ?? DefaultTables.DbOperations;

        private UID UidOf(ProjectItem a_item) => string.IsNullOrEmpty(a_item.RelativeUid) || DbOperations == null ? null : UID.Create(a_item.RelativeUid, DbOperations);

        /// <summary>
        /// The numbers of the map windows, in order.
        /// </summary>
        public List<int> GetMapwindows()
        {
            return Items.Select(i => i.MapwindowIndex).Distinct().OrderBy(w => w).ToList();
        }

        /// <summary>
        /// The first map of the window, which keeps its view; null when it has none.
        /// </summary>
        public ProjectItem GetMainMap(int a_window)
        {
            return Items.Where(i => i.MapwindowIndex == a_window && UidOf(i)?.Datatype == eDatatypes.Map).OrderBy(i => i.Pos).FirstOrDefault();
        }

        /// <summary>
        /// The item of the window that keeps the cursor; null when it has none.
        /// </summary>
        public ProjectItem GetCursor(int a_window)
        {
            return Items.FirstOrDefault(i => i.MapwindowIndex == a_window && string.IsNullOrEmpty(i.RelativeUid) && i.Cursor != null);
        }

        /// <summary>
        /// The record the item shows, hidden when the item is; null, with LoadError, when it
        /// cannot be read.
        /// </summary>
        public IMarkEx GetOriginalItem(ProjectItem a_item)
        {
            var uid = UidOf(a_item);
            if (uid == null || !uid.IsValid)
                return null;
            var markex = DbOperations.CreateFromUid(uid, out string error);
            if (markex == null)
            {
                LoadError = string.IsNullOrEmpty(error) ? a_item.Name : error;
                return null;
            }
            markex.Hidden = !a_item.Visible;
            return markex;
        }

        /// <summary>
        /// The records the window shows besides its first map.
        /// </summary>
        public Selection GetMarks(int a_window)
        {
            LoadError = null;
            var main = GetMainMap(a_window);
            var marks = Items.Where(i => i.MapwindowIndex == a_window && i != main && !string.IsNullOrEmpty(i.RelativeUid))
                .OrderBy(i => i.Pos).Select(GetOriginalItem).Where(m => m != null);
            return new Selection(marks.ToList());
        }

        /// <summary>
        /// Writes the project; a full save writes its items too.
        /// </summary>
        public Task Save(bool a_full)
        {
            if (Viewmodel == null)
                return Task.CompletedTask;
            Viewmodel.SaveMark(Mark);
            if (a_full)
                Viewmodel.SaveChildren(Mark.Id, Items);
            return Task.CompletedTask;
        }
    }
}
