/*
 * Builds a side panel that shows, for each open map, a tree of the marks loaded into it, and
 * tracks the current project and whether it has unsaved changes. One instance is kept in Instance
 * and is created lazily by InstanceCreate from QvxApp.MapsManager; static members such as
 * CurrentProject and CountsAsSelected go through it. The constructor builds a toolbar row and a
 * ListPresenter row, asks for a first tree build, and registers the panel with the command
 * manager. Setting CurrentProject or Dirty refreshes the project label on the UI thread.
 */
using Eto.Drawing;
using Eto.Forms;
using LanraVia.Db;
using LanraVia.DragDrop;
using LanraVia.Geo;
using BelviVo.UI.Xplorer;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BelviVo.UI.Maps
{
    public partial class ProjectManagerControl : TableLayout, QvxLocalization, IPresenterExtra, IControl, IDragDrop
    {
        /// <summary>
        /// Single panel instance shared by the static helpers; while it is null, CurrentProject
        /// reads null, its setter does nothing and CountsAsSelected lets every item through.
        /// </summary>
        public static ProjectManagerControl Instance { get; set; }
        /// <summary>
        /// Grid presenter that holds the mark tree; RebuildTree replaces its DataStore, and the
        /// selection checks read its Selection.
        /// </summary>
        ListPresenter _tree;
        MapsManager _mapsManager;
        public int UniqueId { get; private set; } = DbExtensions.NewNextID;
        /// <summary>
        /// Name of the per-map internal category node. RebuildTree resets it before each build, and
        /// GetTreeNode compares each new cache key with it when it sets Expanded.
        /// </summary>
        internal static string _internal = Wj.SJ0.Q903(142072);
        /// <summary>
        /// Tree nodes keyed by mark name, map id and, for categories, datatype. Items are reused
        /// across rebuilds, so a node keeps the Expanded value it already had.
        /// </summary>
        Dictionary<string, PmTreeGridItem> _treenodeCache = new Dictionary<string, PmTreeGridItem>();
        /// <summary>
        /// While true, RequestRebuildTree skips rebuilds; SetSuspended rebuilds once when it is cleared.
        /// </summary>
        bool _suspended;
        CheckButtonEx _editSelectedInPmOnly;
        /// <summary>
        /// Selection last highlighted in the map; OnSelectionChanged removes its highlight before
        /// it applies a new one.
        /// </summary>
        Selection _prevSelection = new Selection();
        Label _projectLabel;
        ProjectEx _project;
        /// <summary>
        /// Set by RebuildTree when the tree's item count changes, and cleared by SaveProject.
        /// </summary>
        bool _dirty = false;

        public static ProjectManagerControl InstanceCreate { get { if (Instance == null) Instance = new ProjectManagerControl(QvxApp.MapsManager); return Instance; } }

        /// <summary>
        /// Shows or hides the panel in the main window's right container and keeps the toolbar
        /// check button in step.
        /// </summary>
        public static void A8n(bool show)
        {
            QvxApp.MainWindow.SetContainer(MainWindowLayoutPosition.Right, typeof(ProjectManagerControl).Name, show);
            QvxApp.MainWindow.ProjectManagerCheckButton.CheckButton(show);
        }

        public ProjectManagerControl(MapsManager manager)
        {
            _mapsManager = manager;
            _tree = new ListPresenter(SelectionCreator.TreeStandardPoints, this, null, true, true, false, null, null);
            _tree.ShowHeader = false;

            var col = _tree.Columns;
            col.Add(new PresenterExtensions.PresenterGridColumn() { DataCell = new CheckboxImageTextCell() });
            _tree.CellFormatting += OnCellFormatting;
            // With the text-wrap setting on, column 0 fills the width so that long names can wrap.
            if (QvxApp.Settings.XPlorer.ListTreeTextWrap) _tree.FillColumn = 0;

            Rows.Add(new TableRow(CreateToolbar()));
            Rows.Add(new TableRow(_tree) { ScaleHeight = true });
            // The first build is queued on the UI thread, so the tree fills after construction
            // returns.
            RequestRebuildTree();
            QvxApp.CommandManager.AddUpdater(this);
        }

        /// <summary>
        /// Grays rows of maps other than the active one; selected rows return early and keep the
        /// grid's selection colors.
        /// </summary>
        void OnCellFormatting(object sender, GridCellFormatEventArgs e)
        {
            if (_tree.SelectedItems.Contains(e.Item)) return;
            var p = e.Item as PmTreeGridItem;
            if (QvxApp.MapsManager.Active.UniqueId != p.MapcontrolId)
                e.ForegroundColor = Colors.Gray;
        }

        public void L8S(LocationArea area) { }

        public static ProjectEx CurrentProject
        {
            get
            {
                var pmnode = Instance;
                if (pmnode == null) return null;
                return pmnode._project;
            }
            set
            {
                var pmnode = Instance;
                if (pmnode == null) return;
                pmnode._project = value; pmnode.UpdateProjectLabel();
            }
        }

        /// <summary>
        /// The setter updates the label through Instance, so it has no visible effect until
        /// Instance is assigned.
        /// </summary>
        bool Dirty { get { return _dirty; } 
            set {
                _dirty = value;
                var pmnode = Instance;
                if (pmnode == null) return;
                pmnode.UpdateProjectLabel(); 
            } }
    }
}
