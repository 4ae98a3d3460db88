using System.IO;
using System.Linq;
using System.Threading.Tasks;
using LanraVia.DragDrop;

namespace LanraVia.Db
{
    /// <summary>
    /// Copy, cut and paste (and drag and drop) of records: records go into another database or
    /// table, points into a route, database files into a folder.
    /// </summary>
    public static class CopyPasteSelections
    {
        /// <summary>
        /// What was copied or cut.
        /// </summary>
        public static Selection SourceSelection { get; private set; }

        /// <summary>
        /// Copy or Move (cut).
        /// </summary>
        public static DropAction PasteAction { get; private set; }

        public static void Init(Selection a_source, DropAction a_action)
        {
            SourceSelection = a_source;
            PasteAction = a_action;
        }

        public static void Clear()
        {
            SourceSelection = null;
            PasteAction = DropAction.None;
        }

        /// <summary>
        /// What was copied can be pasted into the destination.
        /// </summary>
        public static bool CanPaste(Selection a_destination)
        {
            return CanPaste(SourceSelection, a_destination, PasteAction) != DropAction.None;
        }

        /// <summary>
        /// The action the records can be put into the destination with: the proposed one, Copy
        /// instead of Move when the source cannot give them up, or None.
        /// </summary>
        public static DropAction CanPaste(Selection a_source, Selection a_destination, DropAction a_proposed)
        {
            if (Selection.IsNullOrEmpty(a_source) || Selection.IsNullOrEmpty(a_destination) || a_destination.Intersects(a_source))
                return DropAction.None;
            var action = a_proposed == DropAction.Move && !a_source.IsWritable ? DropAction.Copy : a_proposed;
            if (a_destination.IsSingleRoute)
                return a_source.IsIMarkPoints && a_destination.IsWritable ? action : DropAction.None;
            if (a_source.IsDbs)
                return a_destination.IsSingleFolder ? action : DropAction.None;
            if (!a_source.IsBasicDatabaseMark)
                return DropAction.None;
            var vm = DestinationDb(a_destination);
            return vm != null && !vm.IsReadOnly ? action : DropAction.None;
        }

        /// <summary>
        /// Puts the records into the destination (a route at the index, -1 at the end) and, with
        /// Move, takes them out of the source. Returns what was done.
        /// </summary>
        public static async Task<DropAction> Paste(Selection a_source, Selection a_destination, DropAction a_action, int a_index, ReportProgressDelegate a_progress)
        {
            var action = CanPaste(a_source, a_destination, a_action);
            if (action == DropAction.None)
                return action;
            if (a_destination.IsSingleRoute)
            {
                var route = (RouteEx)a_destination[0];
                int index = a_index;
                foreach (var m in a_source)
                    if (route.InsertOrMove(m.Mark, index, action == DropAction.Copy, out _) && index >= 0)
                        index++;
                await route.Save(true);
                return action;
            }
            if (a_source.IsDbs)
            {
                string folder = a_destination[0].Mark.Source;
                foreach (var m in a_source)
                {
                    string target = Path.Combine(folder, Path.GetFileName(m.Mark.Source));
                    m.Viewmodel?.Close();
                    if (action == DropAction.Move)
                        File.Move(m.Mark.Source, target);
                    else
                        File.Copy(m.Mark.Source, target);
                }
                return action;
            }
            var copies = new Selection(a_source.Select(m => m.FullCloneWithPoints()));
            foreach (var copy in copies)
            {
                copy.Mark.Id = 0;
                copy.Viewmodel = null;
            }
            DefaultTables.AssignViewmodelAndCat(copies, a_destination);
            int n = 0;
            foreach (var copy in copies)
            {
                await copy.Save(true);
                a_progress?.Invoke(copy.Mark.Name, eReportStatus.Progress, ++n * 100 / copies.Count);
            }
            if (action == DropAction.Move)
                a_source.Delete();
            return action;
        }

        /// <summary>
        /// The database records go to: that of the destination, or the database file itself.
        /// </summary>
        private static ViewModel DestinationDb(Selection a_destination)
        {
            var first = a_destination.MarkExFirstItem;
            if (first.Viewmodel != null)
                return first.Viewmodel;
            if (first is FileEx file && DefaultTables.DbOperations != null)
                return file.Viewmodel = DefaultTables.DbOperations.OpenDatabase(file.Mark.Source, false, EnumsConsts.eDatatypes.None, true);
            return null;
        }
    }
}
