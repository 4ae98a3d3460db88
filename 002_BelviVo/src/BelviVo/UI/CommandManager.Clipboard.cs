/*
 * Command handlers for map selections turn positions held as Coordinate latitude and longitude
 * into degree text for the clipboard, and also undo, paste, import photos and search for a
 * location. DegreeText is the one formatter shared by CopyFromCenterMark, CopyFromOneMark and
 * MarkCopyToClipboard, so changing it changes all three outputs. The handlers with a catch show
 * errors through Helper.ShowErrorMessage. MarkCopyToClipboard, PasteSelection and SearchLocation
 * let exceptions reach their caller.
 */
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
        public async Task CreateMarksFromSelectionItems(Selection selection)
        {
            try
            {
                
                // The call has no receiver, so it runs through this manager rather than through
                // the selection; the change is flagged as a selection change.
                await UpdateAfterChange(selection, null, WhatsChanging.Selection);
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
				Coordinate p = selection.Center;
                string s = DegreeText(p, ' ');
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
                // instead; a null Parent throws and the catch shows the error.
                IMarkEx mark = selection.MarkExFirstItem;
                if (mark == null)
                    mark = selection.Parent.MapsByLayer[0].MarkExFirstItem;
                if (mark != null)
                {
                    Coordinate coordlatlon = mark.Coordinate();
                    // Latitude and longitude are narrowed to float before formatting.
                    Coordinate p = new Coordinate((float)coordlatlon.Latitude, (float)coordlatlon.Longitude);
                    string s = DegreeText(p, ' ');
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

                // Without an undo manager the call does nothing.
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
                Selection parent = (Selection)Selection.Parent;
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
        async void ImportPhotos()
        {
            QvxPhotos.ImportPhotos.ShowDialog(Selection);
#pragma warning restore 1998
        }

		
		
		public async Task MarkCopyToClipboard(Selection selection, char separator, bool useCenterPoint)
		{
           
            if (useCenterPoint)
            {
				// Latitude and longitude of the center, in degrees, with the separator between.
				Clipboard.Instance.Text = DegreeText(selection.Center, separator);

			}
			else
			{
				// An empty selection leaves the clipboard unchanged.
				if (selection.Count == 0)
					return;
				// One line for each item: its position (the center of lines and areas).
				Clipboard.Instance.Text = string.Join(Environment.NewLine, selection.Select(item => item.Coordinate()).Where(c => c != null).Select(c => DegreeText(c, separator)));

			}

		}

		
		/// <summary>
		/// Latitude and longitude in degrees, with the separator between.
		/// </summary>
		static string DegreeText(Coordinate c, char separator)
		{
			// For example, a separator of ';' gives the latitude text, then ';', then the
			// longitude text, with no spaces added.
			return Coordinatesystems.ToStringLat(c.Latitude) + separator + Coordinatesystems.ToStringLon(c.Longitude);
		}


		/// <summary>
		/// Because Task.Run is awaited, the parsing runs off the calling thread, SearchLocation
		/// finishes only after the new selection has been added, and errors thrown inside the
		/// lambda reach the caller.
		/// </summary>
		public async Task SearchLocation(Selection parent, MadMapperConfig mapperconfig)
		{
			
			// The text is read as a position in the current coordinate system, in the background.
			await Task.Run(
				() =>
				{
					Coordinate location = null;
					// Success is judged only by whether location is still null afterwards; the
					// return value of TryParse is not read.
					Coordinatesystems.TryParse(QvxApp.Settings.SearchLocationString, ref location);

					// Both outcomes are sent to the progress report, and the success message lists
					// longitude before latitude.
					if (location == null)
					{
						QvxApp.MainWindow.ReportProgress("No key location found");
						return;
					}
					else
						QvxApp.MainWindow.ReportProgress(@"Found this location as search result: " + location.Longitude + @" /" + location.Latitude);

					// The position (in degrees) becomes a waypoint of the new selection, which
					// joins the parent.
                    Selection newSel = new Selection(new WaypointEx(location.ToWp(), null));

					// The new selection holds one waypoint and is added to the parent from the
					// thread-pool thread.
					parent.AddRange(newSel);
				});

		}

		

	}
}
