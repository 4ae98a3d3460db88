using System.Collections.Generic;
using System.Threading.Tasks;
using LanraVia.Maps;
using eDatatypes = LanraVia.Db.EnumsConsts.eDatatypes;

namespace LanraVia.Db
{
    /// <summary>
    /// A project with its items, read from the database on first use.
    /// </summary>
    public class ProjectEx : IMarkEx
    {
        private List<ProjectItem> _items;

        public ProjectEx(Project a_mark, ViewModel a_viewmodel)
        {
            Mark = a_mark;
            Viewmodel = a_viewmodel;
        }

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
