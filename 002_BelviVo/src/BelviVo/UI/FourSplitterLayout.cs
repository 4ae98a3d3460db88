/*
 * Arranges five MultiControlPanels around three Eto splitters: left, right and bottom panels kept
 * in fields, and two center panes that live in the center splitter's own slots. It also saves and
 * restores their visibility and splitter positions. GetPanel resolves each
 * MainWindowLayoutPosition to its panel, and the visibility helpers and SaveState all go through
 * it. SaveState caches non-zero splitter fractions in _relPositions and records the control types
 * of visible panels, and SetSplitters later writes those cached fractions back. Resize switches
 * the center splitter between horizontal and vertical to follow the panel's aspect ratio.
 */
using Eto.Forms;
using System;
using System.Collections.Generic;
using BelviVo.UI.Maps;
using BelviVo.UI.Xplorer;

namespace BelviVo.UI
{
    public partial class FourSplitterLayout : Panel
    {
        #region Fields
        private MultiControlPanel _left;
        private MultiControlPanel _right;
        private MultiControlPanel _bottom;
        private Splitter _leftSplitter;
        private Splitter _rightSplitter;
        private Splitter _centerSplitter;
        /// <summary>
        /// Cached splitter fractions: index 0 is the left splitter, 1 the center and 2 the right,
        /// so it needs at least three entries. SaveState hands this same array to the layout.
        /// </summary>
        private double[] _relPositions;
        #endregion

        #region Properties
        private MultiControlPanel CenterLeftPanel
        {
            // The `as` cast yields null if the slot holds a control that is not a
            // MultiControlPanel; IsMapVisible and IsXplorerVisible assume it is one.
            get { return _centerSplitter.Panel1 as MultiControlPanel; }
            set { _centerSplitter.Panel1 = value; }
        }

        private MultiControlPanel CenterRightPanel
        {
            get { return _centerSplitter.Panel2 as MultiControlPanel; }
            set { _centerSplitter.Panel2 = value; }
        }

        public bool IsMapVisible
        {
            get
            {
                return CenterRightPanel.Visible;
            }
        }

        public bool IsXplorerVisible
        {
            get
            {
                if (!CenterLeftPanel.Visible)
                    return false;

                // A pane that is visible but collapsed to zero width counts as hidden.
                return CenterLeftPanel.Width > 0;
            }
        }
        #endregion

        #region Construction

        /// <summary>
        /// Lijst van booleans, in enum-volgorde waaraan de panels zichtbaar zijn
        /// </summary>
        public List<bool> GetVisibilityStatusses()
        {
            // The order must match the indices 0 to 4 read by RestoreVisibilityStatusses.
            return new List<bool>()
            {
                GetVisibility(MainWindowLayoutPosition.Left),
                GetVisibility(MainWindowLayoutPosition.Right),
                GetVisibility(MainWindowLayoutPosition.Bottom),
                GetVisibility(MainWindowLayoutPosition.CenterLeft),
                GetVisibility(MainWindowLayoutPosition.CenterRight),
            };
        }

        /// <summary>
        /// The list needs at least five entries in GetVisibilityStatusses order. A shorter list
        /// throws partway through, after the earlier panels have already been changed.
        /// </summary>
        public void RestoreVisibilityStatusses(List<bool> statuses)
        {
            SetVisibility(MainWindowLayoutPosition.Left, statuses[0]);
            SetVisibility(MainWindowLayoutPosition.Right, statuses[1]);
            SetVisibility(MainWindowLayoutPosition.Bottom, statuses[2]);
            SetVisibility(MainWindowLayoutPosition.CenterLeft, statuses[3]);
            SetVisibility(MainWindowLayoutPosition.CenterRight, statuses[4]);
        }

        private void Resize(object sender, EventArgs e)
        {
            var preferredOrientation = _centerSplitter.Orientation;

            // The +1 keeps a zero height from dividing by zero. For example, 800x600 gives 800/601
            // ≈ 1.33 and goes horizontal, while a square 600x600 gives 600/601 ≈ 0.998 and goes
            // vertical.
            var aspectRatio = Width / (float)(Height + 1);

            if (aspectRatio >= 1.0)
                preferredOrientation = Orientation.Horizontal;
            else
                preferredOrientation = Orientation.Vertical;

            // Repeated resizes that keep the same shape leave the splitter untouched.
            if (preferredOrientation != _centerSplitter.Orientation)
            {
                _centerSplitter.Orientation = preferredOrientation;
            }
        }

        /// <summary>
        /// Gets the "main panel" or "container content" for the specified MainWindowLayoutPosition
        /// </summary>
        public MultiControlPanel GetPanel(MainWindowLayoutPosition position)
        {
            switch (position)
            {
                case MainWindowLayoutPosition.Left:
                    return _left;
                case MainWindowLayoutPosition.Right:
                    return _right;
                case MainWindowLayoutPosition.Bottom:
                    return _bottom;
                case MainWindowLayoutPosition.CenterLeft:
                    return CenterLeftPanel;
                case MainWindowLayoutPosition.CenterRight:
                    return CenterRightPanel;
                // ExternalDefault, and any value not listed, has no panel here; GetVisibility
                // reads the null as hidden.
                case MainWindowLayoutPosition.ExternalDefault:
                    return null;
            }

            return null;
        }

        public void SaveState(ref MainWindowLayout layout)
        {
            // A zero fraction is not stored, so the previous cached value survives while a
            // splitter is collapsed.
            if (EtoHelper.IsNotZero(_leftSplitter.RelativePosition))
                _relPositions[0] = _leftSplitter.RelativePosition;

            if (EtoHelper.IsNotZero(_centerSplitter.RelativePosition))
                _relPositions[1] = _centerSplitter.RelativePosition;

            if (EtoHelper.IsNotZero(_rightSplitter.RelativePosition))
                _relPositions[2] = _rightSplitter.RelativePosition;

            layout.ContainerContent = new List<ContainerContent>();
            foreach (MainWindowLayoutPosition position in Enum.GetValues(typeof(MainWindowLayoutPosition)))
            {
                // Because GetPanel returns null for other values, only the Right and Bottom panels
                // can add entries.
                if (position == MainWindowLayoutPosition.Left
                    || position == MainWindowLayoutPosition.CenterLeft
                    || position == MainWindowLayoutPosition.CenterRight)
                    continue;

                var panel = GetPanel(position);

                if (panel != null && panel.Visible)
                {
                    foreach (var control in panel._controls)
                    {
                        // Each control in the panel gives one entry holding just its short type
                        // name.
                        layout.ContainerContent.Add(new ContainerContent()
                        {
                            Type = control.GetType().Name,
                            Position = position
                        });
                    }
                }
            }
            layout.SplitterRelativePositions = _relPositions;
        }

        private bool GetVisibility(MainWindowLayoutPosition position)
        {
            // A position without a panel reports false.
            var p = GetPanel(position);

            if (p != null)
                return p.Visible;

            return false;
        }

        private void SetVisibility(MainWindowLayoutPosition position, bool visible)
        {
            // Positions without a panel are ignored.
            var p = GetPanel(position);

            if (p != null)
                p.Visible = visible;
        }

        public void SetSplitters()
        {
            // Only a splitter still at zero receives its cached fraction, so a position that is
            // already set is kept.
            if (!EtoHelper.IsNotZero(_leftSplitter.RelativePosition))
                _leftSplitter.RelativePosition = _relPositions[0];

            if (!EtoHelper.IsNotZero(_centerSplitter.RelativePosition))
                _centerSplitter.RelativePosition = _relPositions[1];

            if (!EtoHelper.IsNotZero(_rightSplitter.RelativePosition))
                _rightSplitter.RelativePosition = _relPositions[2];
        }
        #endregion
    }
}
