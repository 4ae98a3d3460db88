/*
 * Wires Eto controls for drag and drop, and decides and performs drops through an IDragDrop
 * destination. Setup attaches mouse handlers that start a drag only when the press lands on a grid
 * or tree item and the pointer then travels more than ten units. Its drag handlers call
 * GetDropAction on every DragOver and Paste on DragDrop. GetDropAction stores the dragged files or
 * current selection and the destination mark in static fields, which Paste reads, so Paste depends
 * on an earlier GetDropAction call. Because that state is static, every control set up here shares
 * one pending drop.
 */
using System;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using LanraVia.Db;
using LanraVia.DragDrop;
using BelviVo.UI.Xplorer;


namespace BelviVo.UI.DragDrop
{
	/// <summary>
	/// Helper for Drag and Drop
	/// </summary>

	public class DragDropManager
	{
		/// <summary>
		/// GetDropAction clears this or _dragFiles whenever it sets the other, and Paste tries the
		/// selection first.
		/// </summary>
		static Selection _dragSelection;
		static string[] _dragFiles;
		/// <summary>
		/// Mark of the item under the pointer, or null when there is no item or the item is of
		/// another type.
		/// </summary>
		private static IMarkEx _destMarkEx;


		/// <summary>
		/// Set up a control to support drag and drop from any source. 
		/// </summary>

		public static void Setup(object dragdrop, object dropcontrol, SelectionCreator selectioncreator, bool allowdrag, bool allowdrop)
		{
			var control = (Control)dropcontrol;
			var dragdropcontrol = (IDragDrop)dragdrop;

			control.AllowDrop = allowdrop;
			if (allowdrag)
			{
				// Shared by the closures below: allowstartdrag comes from the last press,
				// isdragging blocks a second DoDragDrop in the same gesture, and p0 is the first
				// move position, where PointF.Empty means not yet recorded.
				var allowstartdrag = false;
				bool isdragging = false;
				var p0 = PointF.Empty;

				// Only GridView and TreeGridView items can start a drag; other controls, empty
				// cells or a failed hit test give false.
				Func<Control, PointF, bool> AllowStartDrag = delegate(Control c, PointF p)
				 {
					 try
					 {
						var g = c as GridView;
						if (g != null)
						{
							return ((g.GetCellAt(p)?.Item) != null);
						}
						var t = c as TreeGridView;
						if(t != null)
						{
							return (t.GetCellAt(p)?.Item) != null;
						}
					 } catch (Exception)
					 {
					 }
						return false;

				 };


				control.MouseDown += delegate(object sender, MouseEventArgs e)
				 {
					allowstartdrag = AllowStartDrag(sender as Control, e.Location);
				 };


				control.MouseMove += delegate(object sender, MouseEventArgs e)
				 {
					 try
					 {
						 // A move without the primary button, or after the drag has started,
						 // resets the anchor and flag for the next gesture.
						 if (e.Buttons == MouseButtons.Primary && allowstartdrag && !isdragging)
						 {
							 if (p0 == PointF.Empty)
							 {
								 p0 = e.Location;
								 return;
							 }
							 var dist = p0 - e.Location;
							 // Example: anchor (100,100), move to (108,107) gives distance about
							 // 10.6, so the drag starts; (105,105) gives about 7.1 and nothing
							 // happens.
							 if (dist.Length > 10)
							 {
								 // The data object is empty; the drop side takes dragged items
								 // from the command selection instead.
								 var dobj = new DataObject();
								 control.DoDragDrop(dobj, DragEffects.All);
								 e.Handled = true;
								 isdragging = true;
							 }
						 }
						 else
						 {
							 p0 = PointF.Empty;
							 isdragging = false;
						 }
					 }
					 catch (Exception)
					 {
					 }
				 };
			}


			// Recomputed on each DragOver and read by the DragDrop handler, so a drop uses the
			// values of the last DragOver.
			var effects = DragEffects.None;
			var action = DropAction.None;
			int insertindex = -1;

			Action<object, DragEventArgs> checkdragactions = delegate(object sender, DragEventArgs e)
			 {
				 var draginfo = e.ControlObject;
				 // URIs take precedence; text only builds a file entry when no URIs exist.
				 var files = e.Data.Uris?.Select(u => u.OriginalString).ToArray();
				 if (files == null && !string.IsNullOrEmpty(e.Data.Text))
				 {
					 var filename = getDragFiles(e.Data);
					 files = new string[] { e.Data.Text + "" + filename };
				 }

				 // Holding the platform Control key asks for a copy, otherwise a move; the
				 // destination may still pick another action.
				 var defaultaction = e.Modifiers.HasFlag(CommandManager.ControlKey) ? DropAction.Copy : DropAction.Move;
				 action = DragDropManager.GetDropAction(dragdropcontrol, files, defaultaction, draginfo, out insertindex);

				 switch (action)
				 {
					 case DropAction.Copy:
					 case DropAction.Link:
						 effects = DragEffects.Copy;
						 break;
					 case DropAction.Move:
						 effects = DragEffects.Move;
						 break;
					 case DropAction.Shortcut:
					 case DropAction.Reference:
						 effects = DragEffects.Link;
						 break;
					 default:
						 effects = DragEffects.None;
						 break;
				 }
			 };


			control.DragOver += delegate(object sender, DragEventArgs e)
			 {
				checkdragactions(sender, e);
				e.Effects = effects;
			 };

			control.DragDrop += delegate (object sender, DragEventArgs e)
			 {
				 if(action != DropAction.None)
				 {
					 DragDropManager.Paste(dragdropcontrol, action, insertindex);
				 }
			 };
		}





		/// <summary>
		/// Reads the named payload from offset 76 up to the first zero byte, one character per
		/// byte; returns null when the payload is absent.
		/// </summary>
		static string getDragFiles(Eto.Forms.DataObject dro)
		{
			var base64 = (byte[]) dro.GetData("application/x-java-serialized-object");
			if (base64 == null)
			{
				return null;
			}
			string filesjson = "";
			for (int j = 76; j < base64.Length; j++)
			{
				if (base64[j] == 0)
				{
					break;
				}
				filesjson += (char)base64[j];
			}

			// When the text ends with "]", its last four characters are dropped.
			if (filesjson.EndsWith("]", StringComparison.CurrentCultureIgnoreCase))
			{
				filesjson = filesjson.Substring(0, filesjson.Length - 4);
			}

			return filesjson;
		}



		public static DropAction GetDropAction(object destinationcontrol, object files, DropAction defaultaction, object draginfo, out int insertindex)
		{
			DropAction r;

			insertindex = -1;

			// For grids, a destination that disallows insertion gets index -1, so the drop targets
			// the row itself; the row's mark is wrapped through DbHelper.NewMarkEx.
			if (draginfo is GridViewDragInfo)
			{
				var gridinfo = draginfo as GridViewDragInfo;
				if (!((IDragDrop)destinationcontrol).AllowInsert)
				{
					gridinfo.Index = -1;
				}
				else
				{
					gridinfo.RestrictToInsert();
				}
				insertindex = gridinfo != null ? gridinfo.InsertIndex : -1;

				var griditem = gridinfo.Item as ListPresenterGridItem;
				IMark destmark;
				if (griditem != null)
				{
					destmark = griditem.Mark;
				}
				else
				{
					destmark = null;
				}

				if (destmark != null)
				{
					DragDropManager._destMarkEx = (IMarkEx)DbHelper.NewMarkEx(destmark, null, null, null);
				}
				else
				{
					DragDropManager._destMarkEx = null;
				}
			}
			else if(draginfo is TreeGridViewDragInfo)
			{
				var treeinfo = draginfo as TreeGridViewDragInfo;
				if (((IDragDrop)destinationcontrol).AllowInsert)
				{
					treeinfo.RestrictToInsert();
				}
				else
				{
					treeinfo.RestrictToOver();
				}
				insertindex = treeinfo != null ? treeinfo.InsertIndex : -1;

				var treeitem = treeinfo.Item as ListPresenterTreeItem;
				if (treeitem != null)
				{
					DragDropManager._destMarkEx = treeitem.MarkEx;
				}
				else
				{
					DragDropManager._destMarkEx = null;
				}
			}
			else
			{
				DragDropManager._destMarkEx = null;
			}


			r = DropAction.None;

			var dragfiles = (string[])files;
			// Non-empty files win over the selection; when the command selection is null the
			// result stays None.
			if (dragfiles != null && dragfiles.Length != 0)
			{
				DragDropManager._dragFiles = dragfiles;
				DragDropManager._dragSelection = null;
				r = ((IDragDrop)destinationcontrol).DropAllowFiles(DragDropManager._dragFiles, DragDropManager._destMarkEx);
			}
			else
			{
				DragDropManager._dragSelection = QvxApp.CommandManager.Selection;
				DragDropManager._dragFiles = null;
				if (DragDropManager._dragSelection != null)
				{
					r = ((IDragDrop)destinationcontrol).DropAllowSelection(DragDropManager._dragSelection, DragDropManager._destMarkEx, defaultaction);
					// A selection flagged IsBasicDatabaseMarkNew becomes Link whenever the
					// destination allows any action.
					if (r != DropAction.None && DragDropManager._dragSelection.IsBasicDatabaseMarkNew)
					{
						r = DropAction.Link;
					}
				}
			}

			return r;
		}



		/// <summary>
		/// Declared async void, so callers cannot await it or see its failures; the insert index
		/// reaches DropSelection only, not DropFiles.
		/// </summary>
		public static async void Paste(object destinationcontrol, DropAction pasteaction, int insertindex = -1)
		{
			var dragdropcontrol = (IDragDrop)destinationcontrol;
			if (pasteaction != DropAction.None)
			{
				if (_dragSelection != null)
				{
					await dragdropcontrol.DropSelection(_dragSelection, DragDropManager._destMarkEx, pasteaction, insertindex);
				}
				else if (_dragFiles != null)
				{
					await dragdropcontrol.DropFiles(_dragFiles, DragDropManager._destMarkEx);
				}
			}
		}


	}

}
