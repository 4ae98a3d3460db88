/*
 * Command handlers for map selections copy a mark's position to the clipboard as degree text, and
 * also undo, paste, import photos and search for a typed location. CreateMarksFromSelectionItems,
 * both copy-from-mark handlers, Undo and PasteCenter catch exceptions and show them through
 * Helper.ShowErrorMessage. MarkCopyToClipboard, PasteSelection and SearchLocation let exceptions
 * reach their caller. The async void handlers have no caller that could observe an error, so their
 * catch blocks are where failures surface.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LanraVia.Db;
using LanraVia.DragDrop;
using Eto.Forms;

namespace BelviVo.UI
{
    public partial class CommandManager:ObservableVariable
    {
        public async Task CreateMarksFromSelectionItems(Selection selection)
        {
            try
            {
                
                // The selection is passed both as the target and as the changed object, and the
                // change is flagged as a selection change.
                await selection.UpdateAfterChange(selection, null, WhatsChanging.Selection);
            }
            catch(Exception ex)
            {
                Helper.ShowErrorMessage(ex);
            }
        }

		public async void CopyFromCenterMark(Selection selection)
		{
            

            try
            {
				Point p = selection.Center;
                string s = p.ToDegreeString(0, true, true);
                Clipboard.Instance.Text = s;
			}
            catch (Exception ex)
            {
                Helper.ShowErrorMessage(ex);
            }
        }

        public void CopyFromOneMark(Selection selection)
        {
            try
            {
                if (selection == null) return;

                // If the selection has no mark, the first mark of the parent's layer-0 map is used
                // instead; a null Parent throws here and the catch shows the error.
                IMarkEx mark = selection.MarkExFirstItem;
                if (mark == null)
                    mark = selection.Parent.MapsByLayer[0].MarkExFirstItem;
                if (mark != null)
                {
                    CoordinateSystemsWPF.Coordinate coordlatlon = mark.Mark;
                    Point p = new Point((float)coordlatlon.X, (float)coordlatlon.Y);
                    string s = p.ToDegreeString(0, true, true);
                    Clipboard.Instance.Text = s;
                }
            }
            catch (Exception ex)
            {
                Helper.ShowErrorMessage(ex);
            }
        }


        public async void Undo()
		{
            try
            {

                // Without an undo manager there is nothing to undo, so the call does nothing.
                if (QvxApp.UndoManager == null)
                    return;

                await QvxApp.UndoManager.Undo(this, new CoordinateSystemsWPF.Rectangle());
			}
            catch (Exception ex)
            {
                Helper.ShowErrorMessage(ex);
            }
        }

        
        

        

		public async void PasteCenter()
        {
           
            try
            {
                // The cast throws if the parent is not a Selection, and the catch below shows the
                // error.
                Selection parent = (Selection)Selection.Parent;
                // The current selection is first pasted into its parent as a copy; the action this
                // returns then drives a second paste, with no source, into the same parent.
                DropAction pasteaction = await CopyPasteSelections.Paste(Selection, parent, DropAction.Copy, -1, QvxApp.MainWindow.ReportProgress);
                await PasteSelection(null, parent, pasteaction);
            }
            catch (Exception ex)
			{
                Helper.ShowErrorMessage(ex, false, null);
            }
            
        }

		public async Task PasteSelection(Selection sourceselection, Selection destselection, DropAction pasteaction, bool center=false)
        {

           await CopyPasteSelections.Paste(sourceselection, destselection, pasteaction, -1, QvxApp.MainWindow.ReportProgress);

        }

#pragma warning disable 1998
        /// <summary>
        /// Warning 1998 (an async method with no await) is silenced because the dialog call is
        /// synchronous.
        /// </summary>
        async void ImportPhotos()
        {
            QvxPhotos.ImportPhotos.ShowDialog(Selection);
#pragma warning restore 1998
        }

		
		
		public async Task MarkCopyToClipboard(Selection selection, char separator, bool useCenterPoint)
		{
           
            if (useCenterPoint)
            {
				await CoordinateSystemsWPF.CrsMarkHelper.CopyToClipboard(selection, selection.SpatialReference, separator);

			}
			else
			{
				// With no items, the clipboard is left unchanged.
				if (selection.Items.Count == 0)
					return;
				// The marks of every item are flattened into one sequence and written in the
				// selection's spatial reference.
				await CoordinateSystemsWPF.CrsMarkHelper.CopyToClipboard(selection.Items.SelectMany(item => item.Marks), selection.SpatialReference, separator);

			}

		}

		

		public async Task SearchLocation(Selection parent, MadMapperConfig mapperconfig)
		{
			
			int selectionNo = SelectionHelper.GetSelectionNumber(parent);

			// The search is wrapped in a Task that is created but not started here. It is handed
			// to the parent together with the selection number read above.
			parent.AddTask(
				new Task(() =>
				{
					Location? location = SearchHelper.SearchPropertyLocation(parent.SpatialReference, QvxApp.Settings.SearchLocationString);

					if (location == null)
					{
						QvxApp.MainWindow.ShowMessage("No key location found");
						return;
					}
					else
						QvxApp.MainWindow.ShowMessage(@"Found this location as search result: " + location.Value.Marks[0].X + @" /" + location.Value.Marks[0].Y);

					// Only the first mark of the result is used: it is converted to the base
					// system and wrapped in a one-point Location with an empty label. The GeoJSON
					// of that Location, built with the configured auto-zoom steps, becomes the new
					// selection.
					Coordinate locationTrans = location.Value.Marks[0].ConvertToBase();
                    Location locdegree = new Location(new List<Coordinate>() { locationTrans }, new List<string>() { "" }, null);

                    Selection newSel = new Selection(this, parent, BelviVo.DragDrop.SelectionLocationBase.GetGeoJsonData(locdegree, QvxApp.Settings.AutoZoomSteps), null);

					parent.AddSelection(newSel);
				}), selectionNo);

		}

		

	}
}
