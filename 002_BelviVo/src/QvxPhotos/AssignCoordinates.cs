/*
 * Sets the positions of selected photos from a loaded track, using one selected photo that already
 * has a valid coordinate as the reference. It picks the track that best matches that photo and
 * loads the resulting time difference into a numeric stepper as the starting offset. Each change
 * to the stepper re-places every other selected photo on that track, looks up its address, then
 * saves and refreshes. If there are no usable tracks, no reference photo or too few photos, the
 * label lists why and the stepper does nothing.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Localization;
using BelviVo;
using BelviVo.UI;
using BelviVo.UI.Controls;
using BelviVo.UI.Maps;
using BelviVo.Settings;
using Colors = Eto.Drawing.Colors;
using Point = Eto.Drawing.Point;
using Eto.Forms;
using Eto.Drawing;
using static LanraVia.Db.EnumsConsts;
using LanraVia;

namespace QvxPhotos
{
	public class AssignCoordinates
	{


		/// <summary>
		/// Assign coordinates for selected photos
		/// </summary>
		public static async Task ShowDialog(Selection selection)
		{
			var photowithcoordinate = selection.Find(p => Coordinate.IsCoordinateOk(p.Coordinate()));
			// Only tracks with more than three points count, and the list is null when no map
			// instance is active.
			var alltracks = QvxApp.MapsManager.ActiveInstance?.GetLoadedMarks(EnumsConsts.eDatatypes.Track).Where(t => t.Track.Count > 3).ToList();

			var offsetpicker = new LabelNumericStepper(AppResources.TimeDifference, 0, -10000000, 10000000, 10, 0);

			var label = new Label();
			label.Text = AppResources.PhotoAssign1;

			bool find_closest = true;
			// Each failed check adds its own message, so several reasons can show at once.
			if (alltracks == null || alltracks.Count == 0)
			{
				find_closest = false;
				label.Text += AppResources.PhotoAssignErr1;
			}
			if (photowithcoordinate == null)
			{
				find_closest = false; 
				label.Text += AppResources.PhotoAssignErr2;
			}
			if (selection.Count <= 1)
			{
				find_closest = false;
				label.Text += AppResources.PhotoAssignErr3;
			}
			if (find_closest)
			{
				QvxApp.MapsManager.Active.AddSelectionNow(selection, MapSettings.ShowInMapParameters.JustAddToMapCurrent);

				IMarkEx phototrack = null;
				var findlocationaction = new Action(async () =>
				{
					var offset = (int)offsetpicker.Value;
					// The reference photo is left out, so its own coordinate is kept.
					var selectionA = new Selection(selection.Where(s => s != photowithcoordinate).ToList());
					foreach(var photo in selectionA)
					{
						var pt = photo.Mark as IMarkPoint;
						// The photo is matched to a track point by its time shifted by the offset,
						// and its position is then interpolated at that index and time.
						var index = phototrack.Track.ClosestPointTime(pt, offset, out int newtime);
						phototrack.Track.InterpolateTime(pt, index, newtime);
						await HelperPhotos.GetAddress(photo.Mark as Photo);
					}
					selectionA.Save(true);
					await QvxApp.CommandManager.UpdateAfterChange(selectionA, null, WhatsChanging.Features);
				});

				// Picks the track whose point nearest to the reference photo's position gives the
				// smallest time difference (by its size), which then becomes the starting offset.
				int diff = int.MaxValue;
				// Because diff starts at int.MaxValue, the first track always wins at first. With
				// differences of -40 and 25, the second track is kept, since 25 is smaller than
				// 40.
				foreach (var tracks in alltracks)
				{
					tracks.Track.ClosestPointPosition(photowithcoordinate.Mark as IMarkPoint, out int d);
					if (Math.Abs(d) < Math.Abs(diff))
					{
						phototrack = tracks;
						diff = d;
					}
				}
				// The handler is attached before the stepper gets diff, so that later value
				// changes run the whole assignment again.
				offsetpicker.OnNewValue += (LabelNumericStepper.ValueChangedDelegate)(v => findlocationaction());
				offsetpicker.Value = diff;
			}

			// set up layout
			var layout = StandardLayouts.VerticalMargin(label, offsetpicker);

			// show the dialog
			var dialog = new FormEx(AppResources.PhotoAssign2, "Erx", layout, "Ok", null, true, true);

			dialog.Minimizable = false;
			dialog.ShowInTaskbar = false;

			dialog.Size = new Size(300, 300);
			dialog.Show();
		}
	}
}
