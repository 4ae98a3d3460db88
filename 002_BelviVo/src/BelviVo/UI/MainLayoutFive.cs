/*
 * Arranges a five-area view: left, right and bottom panels, plus a splitter whose two sides hold
 * the center-left and center-right panels. Every position-based method (visibility, storing) looks
 * its panel up through GetPositionPanel. The splitter's relative position is kept in _relPos while
 * valid, so FixMapXplorerLayout can restore it later. StoreLayout also scales that position into
 * the size array it hands to the layout. The splitter switches orientation depending on whether
 * the panel is taller than it is wide.
 */
using Eto;
using Eto.Drawing;
using Eto.Forms;
using BelviVo.UI.Maps;
using BelviVo.UI.Xplorer;
using System;
using System.Collections.Generic;

namespace BelviVo.UI
{
    public class MainLayoutFive : Panel
    {
        /// <summary>
        /// Container sizes given to the stored layout by reference; slot 3 holds the splitter
        /// position scaled by 100000.
        /// </summary>
        private int[] _positions;
        private MultiControlPanel _left;
        private MultiControlPanel _right;
        private MultiControlPanel _bottom;
        private Splitter _center;
        /// <summary>
        /// Last splitter relative position that passed IsDoubleValid.
        /// </summary>
        private double _relPos;

        private void LayoutResized(object sender, EventArgs args)
        {
            // An invalid reading never overwrites the last good value.
            if (EtoHelper.IsDoubleValid(_center.RelativePosition))
            {
                _relPos = _center.RelativePosition;
            }
        }

        private void OrientationResized(object sender, EventArgs args)
        {
            // Adding 1 to Height avoids dividing by zero. For example, 800x600 gives about 1.33
            // and picks Horizontal, while 400x600 gives about 0.67 and picks Vertical.
            if (((float)Width / (float)(Height + 1)) < 1)
            {
                // The orientation is assigned only when it actually changes.
                if (_center.Orientation != Orientation.Vertical)
                    _center.Orientation = Orientation.Vertical;
            }
            else
            {
                if (_center.Orientation != Orientation.Horizontal)
                    _center.Orientation = Orientation.Horizontal;
            }
        }
        public void ResetControlsMode()
        {
            // The center entries are null when a splitter side is not a MultiControlPanel, so they
            // are skipped.
            foreach (var i in new List<MultiControlPanel>() { _left, _right, _bottom, CenterLeftPanel, CenterRightPanel })
            {
                if (i != null)
                    i.Mode = MultiControlPanelMode.MultiControl;
            }
        }
        public void StoreLayout(ref MainWindowLayout layout)
        {
            layout.ContainerContent = new List<ContainerContent>();

            // For example, a position of 0.35 is stored as 35000; the cast truncates any fraction.
            _positions[3] = (int)(_center.RelativePosition * 100000);
            layout.ContainerSizes = _positions;

            var enumer = Enum.GetValues(typeof(MainWindowLayoutPosition)).GetEnumerator();
            while (enumer.MoveNext())
            {
                var position = (MainWindowLayoutPosition)enumer.Current;
                // Left never produces content entries.
                if (position == MainWindowLayoutPosition.Left)
                    continue;

                var multicontrol = GetPositionPanel(position);
                if (multicontrol == null)
                    continue;

                // Hidden panels are skipped, except the two center panels, which are stored even
                // when hidden.
                if (!multicontrol.Visible
                    && position != MainWindowLayoutPosition.CenterLeft
                    && position != MainWindowLayoutPosition.CenterRight)
                    continue;

                // Adds one entry per hosted control, recorded by its runtime type name.
                foreach (var control in multicontrol._controls)
                {
                    layout.ContainerContent.Add(new ContainerContent()
                    {
                        Type = control.GetType().Name,
                        Position = position,
                    });
                }
            }
        }

        public List<bool> XplorerMapsVisible()
        {
            // Index order is Left, Right, Bottom, CenterLeft, CenterRight, matching
            // ChangeXplorerMapsVisible. A position without a panel reads as false.
            return new List<bool>() {
                IsControlVisible(MainWindowLayoutPosition.Left),
                IsControlVisible(MainWindowLayoutPosition.Right),
                IsControlVisible(MainWindowLayoutPosition.Bottom),
                IsControlVisible(MainWindowLayoutPosition.CenterLeft),
                IsControlVisible(MainWindowLayoutPosition.CenterRight) };
        }

        /// <summary>
        /// The list needs at least five items; a shorter list throws from the indexer partway
        /// through, after some panels are already changed.
        /// </summary>
        public void ChangeXplorerMapsVisible(List<bool> value)
        {
            ChangeVisible(MainWindowLayoutPosition.Left, value[0]);
            ChangeVisible(MainWindowLayoutPosition.Right, value[1]);
            ChangeVisible(MainWindowLayoutPosition.Bottom, value[2]);
            ChangeVisible(MainWindowLayoutPosition.CenterLeft, value[3]);
            ChangeVisible(MainWindowLayoutPosition.CenterRight, value[4]);
        }

        public bool IsControlVisible(MainWindowLayoutPosition position)
        {
            var panel = GetPositionPanel(position);
            if (panel != null)
                return panel.Visible;
            return false;
        }

        public void ChangeVisible(MainWindowLayoutPosition position, bool value)
        {
            var panel = GetPositionPanel(position);
            if (panel != null)
                panel.Visible = value;
        }

        /// <summary>
        /// ExternalDefault and any unlisted value yield null, as do the center positions when the
        /// splitter side is not a MultiControlPanel.
        /// </summary>
        public MultiControlPanel GetPositionPanel(MainWindowLayoutPosition position)
        {
            if (position == MainWindowLayoutPosition.Left)
                return _left;
            else if (position == MainWindowLayoutPosition.Right)
                return _right;
            else if (position == MainWindowLayoutPosition.Bottom)
                return _bottom;
            else if (position == MainWindowLayoutPosition.CenterLeft)
                return _center.Panel1 as MultiControlPanel;
            else if (position == MainWindowLayoutPosition.CenterRight)
                return _center.Panel2 as MultiControlPanel;
            else if (position == MainWindowLayoutPosition.ExternalDefault)
                return null;
            return null;
        }

        private MultiControlPanel CenterLeftPanel
        {
            get
            {
                return _center.Panel1 as MultiControlPanel;
            }
            set
            {
                _center.Panel1 = value;
            }
        }

        private MultiControlPanel CenterRightPanel
        {
            get
            {
                return _center.Panel2 as MultiControlPanel;
            }
            set
            {
                _center.Panel2 = value;
            }
        }

        public void FixMapXplorerLayout()
        {
            // The saved position is restored only when the current one is invalid, passed through
            // MakeDoubleValid first.
            if (!EtoHelper.IsDoubleValid(_center.RelativePosition))
            {
                _center.RelativePosition = EtoHelper.MakeDoubleValid(_relPos);
            }
        }

        public bool IsMapVisible
        {
            get
            {
                // The left side is checked first; a map counts only when its panel is visible.
                if (CenterLeftPanel.Visible && CenterLeftPanel.Content is MapControlWithToolbar)
                    return true;

                if (CenterRightPanel.Visible)
                    return CenterRightPanel.Content is MapControlWithToolbar;

                return false;
            }
        }

        public bool IsXplorerVisible
        {
            get
            {
                // The explorer is looked for only on the center-left side, and a side with zero
                // width reads as not visible.
                if (CenterLeftPanel.Visible)
                {
                    if (CenterLeftPanel.Width > 0)
                        return CenterLeftPanel.Content is XplorerControlWithToolbar;
                }
                return false;
            }
        }
    }
}
