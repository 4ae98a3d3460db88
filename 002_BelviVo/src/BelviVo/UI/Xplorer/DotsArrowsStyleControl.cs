/*
 * Builds an expandable panel of checkboxes for direction arrows. When the selection holds tracks,
 * it also adds checkboxes for trackpoint dots and break marks. Each checkbox is paired with an
 * ExtraStyleControl that is enabled or shown only while the checkbox is ticked. BetDiv loads the
 * selected marks' style flags into the checkboxes, and PostDiv writes them back into each mark's
 * Flagstyle bits before letting the extra controls record their changes in WhatsChanging. Both
 * methods touch the track-only controls only when _details._selection.IsTracks is true, the same
 * test the constructor uses to create them.
 */
using Eto.Forms;
using LanraVia;
using LanraVia.Db;
using LanraVia.Localization;
using System.Collections.Generic;
using System.Linq;

namespace BelviVo.UI.Xplorer
{
    public class DotsArrowsStyleControl
    {
        /// <summary>
        /// Supplies the current selection; its IsTracks value decides whether the dots and breaks
        /// controls exist at all.
        /// </summary>
        DetailsControl _details;

        LabelCheckbox _chkDirectionArrows;
        /// <summary>
        /// Stays null for non-track selections, like the other trackpoint fields.
        /// </summary>
        LabelCheckbox _chkTrpDots;
        LabelCheckbox _chkTrpBreaks;

        ExtraStyleControl _extraArrows;
        ExtraStyleControl _extraDots;
        ExtraStyleControl _extraBreaks;

        public Control Control { get; private set; }


        public DotsArrowsStyleControl(DetailsControl details, System.Action onnewvalueaction)
        {
            _details = details;

            _extraArrows = new ExtraStyleControl(details, onnewvalueaction, MarkStyleEx.WhichExtra.Direction, 20);

            _chkDirectionArrows = new LabelCheckbox(AppResources.DirectionArrows);
            // A change first notifies the caller, then enables or shows the paired extra controls
            // so they follow the checkbox.
            _chkDirectionArrows.OnNewValue += (e) =>
            {
                onnewvalueaction();

                _extraArrows.IsEnabledOrVisible = _chkDirectionArrows.Value.Value;
            };


            StackLayout ll;

            if (_details._selection.IsTracks)
            {
                _extraDots = new ExtraStyleControl(details, onnewvalueaction, MarkStyleEx.WhichExtra.Trp, 20);

                _chkTrpDots = new LabelCheckbox(AppResources.TrackpointDots);
                _chkTrpDots.OnNewValue += (e) =>
                {
                    onnewvalueaction();

                    _extraDots.IsEnabledOrVisible = _chkTrpDots.Value.Value;
                };

                _chkTrpBreaks = new LabelCheckbox(AppResources.MarkBreaks);
                // This handler reads _extraBreaks, which is assigned a few lines below; that works
                // because the handler only runs after the constructor has finished.
                _chkTrpBreaks.OnNewValue += (e) =>
                {
                    onnewvalueaction();

                    _extraBreaks.IsEnabledOrVisible = _chkTrpBreaks.Value.Value;
                };

                _extraBreaks = new ExtraStyleControl(details, onnewvalueaction, MarkStyleEx.WhichExtra.Break, 20);

                ll = StandardLayouts.VerticalMargin(_chkTrpDots, _extraDots.Control,
                                        _chkDirectionArrows,  _extraArrows.Control,
                                        _chkTrpBreaks,        _extraBreaks.Control);
            }
            else
                ll = StandardLayouts.VerticalMargin(_chkDirectionArrows, _extraArrows.Control);


            var g = new ExpanderEx(Wj.SJ0.Q903(145348), false, true);
            g.Header = new Label() { Text = AppResources.TextDotsArrows };
            g.Content = ll;

            Control = g;
        }


        public void BetDiv(Selection sel)
        {
            // Distinct collapses the flag over all selected marks, so SetValue receives one
            // boolean when every mark agrees and two (true and false) when the selection is mixed.
            var vals = sel.Select(s => HelperX.IsFlagSet((s.Mark as IMarkStyle).Flagstyle, (int)MarkStyleEx.StyleFlag.DirArrows)).Distinct().ToList();
            _chkDirectionArrows.SetValue(vals);
            _extraArrows.ShowSelection(sel);
            // A checkbox without a value, such as for a mixed selection, leaves the extra controls
            // off.
            _extraArrows.IsEnabledOrVisible = _chkDirectionArrows.HasValue ? _chkDirectionArrows.Value.Value : false;



            // Non-track selections never created the dots and breaks controls, so they must not be
            // read.
            if (_details._selection.IsTracks == false)
                return;

            var vals2 = sel.Select(s => HelperX.IsFlagSet((s.Mark as IMarkStyle).Flagstyle, (int)MarkStyleEx.StyleFlag.ShowTPDots)).Distinct().ToList();
            _chkTrpDots.SetValue(vals2);
            _extraDots.ShowSelection(sel);
            _extraDots.IsEnabledOrVisible = _chkTrpDots.HasValue ? _chkTrpDots.Value.Value : false;



            var vals3 = sel.Select(s => HelperX.IsFlagSet((s.Mark as IMarkStyle).Flagstyle, (int)MarkStyleEx.StyleFlag.ShowTPBreaks)).Distinct().ToList();
            _chkTrpBreaks.SetValue(vals3);
            _extraBreaks.ShowSelection(sel);
            _extraBreaks.IsEnabledOrVisible = _chkTrpBreaks.HasValue ? _chkTrpBreaks.Value.Value : false;
        }


        public void PostDiv(ref WhatsChanging wc)
        {
            for (int i = 0; i < _details._selection.Count; i++)
            {
                IMarkStyle ims = _details._selection[i].Mark as IMarkStyle;

                int featureflags = ims.Flagstyle;

                // A checkbox with a value forces that bit on every mark; without one, each mark
                // keeps its own bit, so a mixed selection left untouched stays mixed.
                HelperX.FlagSet(ref featureflags, (int)MarkStyleEx.StyleFlag.DirArrows, _chkDirectionArrows.HasValue ? _chkDirectionArrows.Value.Value : HelperX.IsFlagSet(ims.Flagstyle, (int)MarkStyleEx.StyleFlag.DirArrows));

                // The flags are edited in a local copy and assigned back once per mark.
                ims.Flagstyle = featureflags;
            }

            _extraArrows.WriteChanges(ref wc);


            // Same guard as in BetDiv, since the trackpoint controls exist only for tracks.
            if (_details._selection.IsTracks == false)
                return;


            for (int i = 0; i < _details._selection.Count; i++)
            {
                IMarkStyle ims = _details._selection[i].Mark as IMarkStyle;

                int nn = ims.Flagstyle;

                HelperX.FlagSet(ref nn, (int)MarkStyleEx.StyleFlag.ShowTPDots, _chkTrpDots.HasValue ? _chkTrpDots.Value.Value : HelperX.IsFlagSet(ims.Flagstyle, (int)MarkStyleEx.StyleFlag.ShowTPDots));
                HelperX.FlagSet(ref nn, (int)MarkStyleEx.StyleFlag.ShowTPBreaks, _chkTrpBreaks.HasValue ? _chkTrpBreaks.Value.Value : HelperX.IsFlagSet(ims.Flagstyle, (int)MarkStyleEx.StyleFlag.ShowTPBreaks));

                // Both bits are set on the copy before this single write, so dots and breaks
                // change together.
                ims.Flagstyle = nn;
            }

            _extraDots.WriteChanges(ref wc);

            _extraBreaks.WriteChanges(ref wc);
        }
    }
}
