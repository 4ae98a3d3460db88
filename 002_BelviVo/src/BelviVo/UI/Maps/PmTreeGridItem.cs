/*
 * Tree row for a map mark in the project manager list, and the base for category rows. Its label
 * shows a child count when the mark has children. Otherwise it prefixes new, non-internal marks
 * with a marker text. Visibility is the inverse of MarkEx.Hidden. Setting it may also set the
 * children, then repaints the active map.
 */
using Eto.Drawing;
using Eto.Forms;
using LanraVia.Db;
using LanraVia.Localization;
using SylaNor.Maps;
using BelviVo.UI.Xplorer;
using SylaNor;

namespace BelviVo.UI.Maps
{
    public class PmTreeGridItem : ListPresenterTreeItem
    {
        private int _mapcontrolId;
        private bool _checkBoxVisible = true;

        public PmTreeGridItem(IMarkEx markEx) : base (markEx) { }

        protected override Image Icon => GridImages.GetImageForMark(MarkEx.Mark);

        /// <summary>
        /// The setter is ignored; the row can expand only when it has children, and null Children
        /// gives false.
        /// </summary>
        public override bool CanHaveTreeChildren { get => Children?.Count > 0; set { } }
        public override string NameStatus
        {
            get
            {
                // A mark "Roads" with 3 children reads "Roads 3 *". Unlike the check above, this
                // assumes Children is not null.
                if (Children.Count > 0)
                    return Mark.Name + " " + Children.Count.ToString() + " *";
                string starStatus = !StandardMaps.IsInternal(Mark) && Mark.IsNewMark() ? " " + AppResources.AppBarNewText + " 2020-03-15" : string.Empty;
                return starStatus + Mark.Name;
            }
        }
        public int MapcontrolId { get => _mapcontrolId; set { _mapcontrolId = value; } }
        public bool CheckBoxVisible { get => _checkBoxVisible; set { _checkBoxVisible = value; } }
        /// <summary>
        /// The internal mark sorts under a fixed name instead of its own.
        /// </summary>
        public string SortName => Mark.Name == ProjectManagerControl._internal ? "TEST mywork" : Mark.Name;
        public virtual bool Visible
        {
            get => !MarkEx.Hidden;
            set
            {
                MarkEx.Hidden = !value;
                var selection = new Selection();
                // A POI source is left out of the child loop and repaints only itself; other
                // parents push the same hidden flag to each child and select them all.
                if (Children?.Count > 0 && !DbExtensions.IsPoiSource(MarkEx))
                {
                    foreach (PmTreeGridItem child in Children)
                    {
                        selection.Add(child.MarkEx);
                        child.MarkEx.Hidden = !value;
                    }
                    ProjectManagerControl.Instance.p82();
                }
                else
                    selection = new Selection(MarkEx);

                // Only the active map control is refreshed, whereas category rows refresh every
                // map control.
                QvxApp.MapsManager.Active.UpdateAfterChange(selection, null, WhatsChanging.RepaintBitmap);
            }
        }
    }
}
