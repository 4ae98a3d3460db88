/*
 * Refreshes views after a paste: the destination is refreshed as receiving new data, then the
 * source is refreshed according to whether the paste moved or linked it.
 */
using OpenTK.Graphics.OpenGL4;
using OpenTK.Graphics.ES20;
using OpenTK.Platform.Windows;
using LanraVia;
using LanraVia.Db;
using BelviVo;
using BelviVo.UI;
using BelviVo.UI.Maps;
using BelviVo.UI.Xplorer;
using System;
using System.Threading.Tasks;

namespace BelviVo.UI
{
   public partial class CommandManager
   {
      async Task UpdateTask(LanraVia.Db.Selection selection, bool selectionisparentofnewdata)
      {
         // An exception from any window or updater ends the remaining updates and is not passed to
         // the caller.
         try
         {
            foreach (var xplFrm in QvxApp.XplorerManager)
               await xplFrm.UpdateAfterNew(selection, selectionisparentofnewdata);

            _moreUpdater.ForEach(x => { x.UpdateSelection(selection); });
         }
         catch (Exception)
         {
         }
      }

      public async Task ObjectCutPasteClick(LanraVia.Db.Selection destselection, LanraVia.DragDrop.DropAction pasteaction, LanraVia.Db.Selection sourceselection)
      {
         await UpdateAfterNew(destselection, true);

         // A Move removes the source and clears the stored copy/paste selections; a Link only
         // marks it modified; any other action leaves the source alone.
         switch (pasteaction)
         {
            case LanraVia.DragDrop.DropAction.Move:
               await UpdateAfterDelete(sourceselection);
               LanraVia.Db.CopyPasteSelections.Clear();
               break;
            case LanraVia.DragDrop.DropAction.Link:
               await UpdateAfterChange(sourceselection, null, LanraVia.Db.WhatsChanging.eModified);
               break;
         }
      }
   }
}
