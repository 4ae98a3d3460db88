/*
 * Keeps a registry of open detail controls so that a selection overlapping one already shown
 * reuses that window instead of opening another. CreateDetail builds the control and its FormEx
 * host, registers the control, and wires a Closing handler. That handler asks the control's dirty
 * check before letting the form close and unregistering the control. The UpdateAfter methods walk
 * the registry after edits, deletes or unit changes so open dialogs follow the data.
 */
using Eto.Drawing;
using Eto.Forms;
using LanraVia.Db;
using LanraVia.Localization;
using BelviVo.Planning;
using BelviVo.UI.Controls;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BelviVo.UI.Xplorer
{
  public class InfoDialogManager
  {
    /// <summary>
    /// Controls are added on creation and removed only in the Closing handler, when the dirty check
    /// lets the form close.
    /// </summary>
    List<DetailsControl> _allDetailInfos;

    public DetailsControl FindDetailInfo(IMarkEx markex)
    {
      // Returns the first registered control whose selection intersects the mark's selection, or
      // null; with several overlapping, list order decides.
      return _allDetailInfos.Find(d => d._selection.Intersects(new Selection(markex)));
    }
    public void UpdateDetailInfo(IMarkEx markex)
    {
      var details = FindDetailInfo(markex);
      // Invoke runs the refresh on the UI thread, so callers on other threads can use this.
      if ( details != null )
        Application.Instance.Invoke(() => { details.RefreshDetails(); });
    }
    public DetailsControl CreateDetail(IMarkEx markex, Action<Selection> callbackOnClose = null, string selectedTab = null, Type tabToShow = null, Action cancelledstilldirtyaction = null, Action formclosedaction = null)
    {
      var s = new Selection(markex);
      var details = CreateDetail(s, callbackOnClose, selectedTab, tabToShow, cancelledstilldirtyaction, formclosedaction);
      return details;
    }
    public void ShowDetails( IMarkEx markex )
    {
      var details = FindDetailInfo(markex);
      var form = details?.Parent as FormEx;
      if (form == null)
        return;
      form.Close();
    }
    public DetailsControl CreateEmptyDetail( string title )
    {
      var details = new DetailsControl(null, null, null);
      _allDetailInfos.Add(details);
      return details;
    }
    public DetailsControl CreateDetail(Selection selection, Action<Selection> callbackOnClose = null, string selectedTab = null, Type tabToShow = null,Action cancelledstilldirtyaction=null, Action formclosedaction = null, DetailsControl parentdetailscontrol = null)
    {
      DetailsControl details;
      FormEx form = null;
      // An intersecting control is reused only if its parent is a FormEx; otherwise a new control
      // and form are built, and the old entry stays in the list.
      details = _allDetailInfos.Find(d => d._selection.Intersects(selection));
      if ( details != null )
        form = details.Parent as FormEx;
      
      if ( form == null )
      {
        if ( selection.IsActiveNavi )
          details = new ActiveRouteDetailsControl(callbackOnClose, selectedTab);
        else
          details = new DetailsControl(null, callbackOnClose, selectedTab);
        details.ParentDetailsControl = parentdetailscontrol;

        details.ShowDetails(selection, tabToShow);

        details.Padding = 0;
        
        _allDetailInfos.Add(details);

        // Title is the navigation start/destination text, a save-as string for new marks, or
        // "Properties: " with one datatype name or several.
        string title = selection.IsActiveNavi ? AppResources.NaviStartDest : selection.IsNewMark ? DbHelper.SaveAsNewString(selection) : AppResources.Properties + ": " + (selection.IsSingle ? DbHelper.DatatypeToString(selection.Datatype) : DbHelper.DatatypesToString(selection.Datatype));
        form = new FormEx(title, details, true, true);

        form.Size = new Size(500, 500);
        // Set just before the handler closes the form itself, so that second Closing passes
        // straight through without another dirty check.
        bool closeconfirmed = false;
        form.Closing += async (s, e) =>
        {
          if ( closeconfirmed )
            return;
          // Closing cannot wait for a pending dirty check, so the close is held back then and
          // repeated once the check allows it.
          var check = details.CheckDirtySavedCancel();
          // When the check has already finished, the await continues synchronously, so e.Cancel is
          // set before the event returns and no re-close is needed.
          bool pending = !check.IsCompleted;
          if ( pending )
            e.Cancel = true;
          var tokeepformopen = await check;
          //true betyder att formen INTE ska stängas
          if ( tokeepformopen == true )
            e.Cancel = true;
          else
          {
            // Closing child forms and unregistering keeps later lookups from finding a closed
            // dialog.
            details.CloseAllChildForms();
            _allDetailInfos.Remove(details);
          }

          // The dirty callback runs on every close attempt, whether or not the close went ahead,
          // so it can fire more than once for one dialog.
          if ( selection.Dirty && cancelledstilldirtyaction != null )
            cancelledstilldirtyaction();

          if ( tokeepformopen != true )
          {
            // Only a close that was held back must be repeated; otherwise the original close is
            // already going ahead.
            if ( pending )
            {
              closeconfirmed = true;
              form.Close();
            }
            if (formclosedaction != null)
              formclosedaction();
          }
        };
      }
      // For a reused form this just brings the existing window forward.
      form.Show();
      form.Focus();
      return details;
    }


    public async Task UpdateAfterChange( Selection selection, Control control, WhatsChanging whatschanging )
    {
      foreach ( var details in _allDetailInfos )
      {
        if ( details == control ) //hoppa över uppdatering av den fönstret som inte behöver uppdateras (hindrar segfel)
          continue;

        if ( details._selection.Intersects(selection) )
        {
          // The new selection keeps the replaced control's dirty flag so unsaved state is not lost
          // by the swap.
          selection.Dirty = details._selection.Dirty;
          details._selection = selection;
          details.RefreshDetails();
        }
        else
          details.UpdateSelection(selection);
      }
    }

    public async Task UpdateAfterDelete( Selection selection )
    {
      foreach ( var details in _allDetailInfos )
      {
        // Only the first intersecting control is handled; if it has no Form parent, tour planning
        // is asked to close it instead.
        if ( details._selection.Intersects(selection) )
        {
          var form = details.Parent as Form;
          if ( form != null )
            form.Close();
          else
            TourPlanning.CloseIfActive(selection.MarkExFirstItem);
          return;
        }
      }
    }

    public async Task UpdateAfterNew( Selection s, bool saveas )
    {
    }

    public async Task UpdateAfterUnitsChange()
    {
      foreach ( var details in _allDetailInfos )
        details.RefreshDetails();
    }
    public InfoDialogManager()
    {
      _allDetailInfos = new List<DetailsControl>();
    }
  }
}
