/*
 * Builds an expander of label settings for the marks selected in a details panel. It holds a
 * show-name checkbox and an extra label-line style control, plus a statistics checkbox and flags
 * picker only for track or route selections. Clear loads the selected marks' current values into
 * these controls, and GetValues writes the control values back onto every selected mark. Each
 * control's change invokes the callback passed to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Eto.Forms;
using Eto.Drawing;

using LanraVia;
using LanraVia.Db;
using static LanraVia.Db.EnumsConsts;
using LanraVia.Db.Statistic;

using LanraVia.Localization;


namespace BelviVo.UI.Xplorer
{
  
  public class LabelStyleControl
  {

    Control _control;
    public Control Control
    {
      get { return _control; }
      private set { _control = value; }
    }


    LabelCheckbox _chkShowName;
    LabelCheckbox _chkShowStatistics;
    DetailsControl _details;

    FlagsPicker<eStatisticFlags> _statFlags;

    ExtraStyleControl _extraFont;

    bool _hasStats;

    public LabelStyleControl(DetailsControl details, Action onNewValueAction)
    {
      _details = details;

      _extraFont = new ExtraStyleControl(details, onNewValueAction, MarkStyleEx.WhichExtra.LabelLines, 0);

      _chkShowName = new LabelCheckbox(AppResources.TextName);
      _chkShowName.OnNewValue += (e) => onNewValueAction();

      // Decided once from the selection at construction; when false the statistics controls stay
      // null, so Clear and GetValues must skip them.
      _hasStats = _details._selection.IsTracks || _details._selection.IsRoutes;

      ExpanderEx expander;

      if (_hasStats)
      {
        _chkShowStatistics = new LabelCheckbox(AppResources.TextStatistics);
        _chkShowStatistics.OnNewValue += (e) => onNewValueAction();

        // Labels come from the track or route table to match the selection kind.
        _statFlags = new FlagsPicker<eStatisticFlags>("", 40)
        {
          ValueLabels = _details._selection.IsTracks ? Statistics.TrackStatFlagsLabels : Statistics.RouteStatFlagsLabels
        };
        _statFlags.OnNewValue += (e) => onNewValueAction();

        var panel = StandardLayouts.CenterVertical(_chkShowStatistics, _statFlags);

        expander = new ExpanderEx(Strings.Get(145680), false, true);

        expander.Header = new Label() { Text = AppResources.TextLabel };

        expander.Content = StandardLayouts.VerticalMargin(
            _chkShowName,
            panel,
            _extraFont.Control);
      }
      else
      {
        expander = new ExpanderEx(Strings.Get(145680), false, true);

        expander.Header = new Label() { Text = AppResources.Label };

        expander.Content = StandardLayouts.VerticalMargin(
            _chkShowName,
            _extraFont.Control);
      }

      Control = expander;
    }


    public void Clear(Selection selection)
    {
      List<bool> hasLabelShowNameValues;
      List<bool> hasLabelShowValues;
      List<eStatisticFlags> hasStatTextFlagsValues;

      // Bit 2 of Flagstyle marks a hidden name, so the checkbox shows its inverse; marks that
      // disagree give the distinct list [true, false].
      hasLabelShowNameValues = selection.Select(s => HelperX.IsFlagNotSet((s.Mark as IMarkStyle).Flagstyle, 2)).Distinct().ToList();

      _chkShowName.SetValue(hasLabelShowNameValues);

      _extraFont.ShowSelection(selection);

      // Name and extra font are loaded first so they are filled even without statistics.
      if (!_hasStats) return;

      hasLabelShowValues = selection.Select(s => ((MarkStyleEx)(s.Mark as IMarkStyle).MarkStyleEx).LabelStatsShow).Distinct().ToList();

      _chkShowStatistics.SetValue(hasLabelShowValues);

      hasStatTextFlagsValues = selection.Select(s => ((MarkStyleEx)(s.Mark as IMarkStyle).MarkStyleEx).LabelStatsFlags).Distinct().ToList();

      _statFlags.Set(hasStatTextFlagsValues);
    }

    public void GetValues(ref WhatsChanging whats)
    {
      IMarkStyle markStyle;

      int iNewStyleFlags;

      MarkStyleEx exStyle;

      for (int i = 0; i < _details._selection.Count; i++)
      {
        markStyle = _details._selection[i].Mark as IMarkStyle;

        iNewStyleFlags = markStyle.Flagstyle;

        // With no checkbox value the mark's existing bit 2 is kept; a checked box clears the bit,
        // an unchecked one sets it.
        HelperX.FlagSet(ref iNewStyleFlags, 2, !_chkShowName.HasValue ? HelperX.IsFlagSet(markStyle.Flagstyle, 2) : !_chkShowName.Value.Value);

        markStyle.Flagstyle = iNewStyleFlags;

        if (_hasStats)
        {
          exStyle = (MarkStyleEx)markStyle.MarkStyleEx;

          // Statistics fields are only overwritten when the control holds a value, otherwise each
          // mark keeps its own.
          if (_chkShowStatistics.HasValue) exStyle.LabelStatsShow = _chkShowStatistics.Value.Value;
          if (_statFlags.HasValue) exStyle.LabelStatsFlags = _statFlags.Value;

          // The edited extended style is assigned back to the mark.
          markStyle.MarkStyleEx = exStyle;
        }
      }

     // Extra font changes are written once, after all marks are updated, and recorded in whats.
     _extraFont.WriteChanges(ref whats);

    }

  }
}
