using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LanraVia.Db;
using LanraVia.DragDrop;
using LanraVia.Geo;
using Eto.Forms;

namespace BelviVo.UI
{
    public partial class CommandManager:ObservableVariable
    {
        /// <summary>
        /// Re-runs the selection's change handling with itself as both sender and target, so marks
        /// are rebuilt from its current items. Failures are shown to the user, not rethrown.
        /// </summary>
        public async Task CreateMarksFromSelectionItems(Selection selection)
        {
            try
            {
                
                await UpdateAfterChange(selection, null, WhatsChanging.Selection);
            }
            catch(Exception ex)
            {
                Helper.ShowErrorMessage(ex);
            }
        }

		/// <summary>
		/// async void: callers cannot await or catch, so every failure must be handled inside the
		/// try block.
		/// </summary>
		public async void CopyFromCenterMark(Selection selection)
		{
            

            try
            {
				Point p = selection.Center;
                // Formats the selection's center as a degree string. Nothing is copied when Center
                // or formatting throws.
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

                // Falls back to the first mark of the parent's first layer map. That fallback
                // throws when Parent is null or MapsByLayer is empty, and the catch reports it.
                IMarkEx mark = selection.MarkExFirstItem;
                if (mark == null)
                    mark = selection.Parent.MapsByLayer[0].MarkExFirstItem;
                if (mark != null)
                {
                    CoordinateSystemsWPF.Coordinate coordlatlon = mark.Mark;
                    // Narrowing to float drops precision beyond about seven significant digits
                    // before formatting.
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

                if (QvxApp.UndoManager == null)
                    return;

                // An empty rectangle is passed to Undo. When no undo manager exists, the command
                // does nothing.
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
                // The cast throws when Parent is not a Selection, and the error is shown without
                // rethrowing.
                Selection parent = (Selection)Selection.Parent;
                DropAction pasteaction = await CopyPasteSelections.Paste(Selection, parent, DropAction.Copy, -1, QvxApp.MainWindow.ReportProgress);
                // Pastes a second time with a null source and the action returned by the first
                // paste.
                await PasteSelection(null, parent, pasteaction);
            }
            catch (Exception ex)
			{
                Helper.ShowErrorMessage(ex, false, null);
            }
            
        }

		/// <summary>
		/// The center flag is never read. Every paste uses index -1 and reports progress to the
		/// main window.
		/// </summary>
		public async Task PasteSelection(Selection sourceselection, Selection destselection, DropAction pasteaction, bool center=false)
        {

           await CopyPasteSelections.Paste(sourceselection, destselection, pasteaction, -1, QvxApp.MainWindow.ReportProgress);

        }

#pragma warning disable 1998
        async void ImportPhotos()
        {
            // Opens the dialog synchronously. The 1998 warning is suppressed because nothing is
            // awaited.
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
				// With no items there are no marks to copy, so the clipboard is left unchanged.
				if (selection.Items.Count == 0)
					return;
				await CoordinateSystemsWPF.CrsMarkHelper.CopyToClipboard(selection.Items.SelectMany(item => item.Marks), selection.SpatialReference, separator);

			}

		}

		

		public async Task SearchLocation(Selection parent, MadMapperConfig mapperconfig)
		{
			
			// The number is taken before the task is queued, so the task is tied to the parent's
			// number at call time.
			int selectionNo = SelectionHelper.GetSelectionNumber(parent);

			parent.AddTask(
				new Task(() =>
				{
					Location? location = SearchHelper.SearchPropertyLocation(parent.SpatialReference, QvxApp.Settings.SearchLocationString);

					if (location == null)
					{
						// A failed search only shows a message, and no selection is added.
						QvxApp.MainWindow.ReportProgress("No key location found");
						return;
					}
					else
						QvxApp.MainWindow.ReportProgress(@"Found this location as search result: " + location.Value.Marks[0].X + @" /" + location.Value.Marks[0].Y);

					// Only the first mark of the result is used, converted to the base system
					// before building the new selection.
					Coordinate locationTrans = location.Value.Marks[0].ConvertToBase();
                    Location locdegree = new Location(new List<Coordinate>() { locationTrans }, new List<string>() { "" }, null);

                    Selection newSel = new Selection(this, parent, BelviVo.DragDrop.SelectionLocationBase.GetGeoJsonData(locdegree, QvxApp.Settings.AutoZoomSteps), null);

					parent.AddSelection(newSel);
				}), selectionNo);

		}

		

	}
}
