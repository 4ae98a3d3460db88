/*
 * Acts as a tree-grid item for a list presenter that loads its children lazily. ResetChildren puts
 * one placeholder child in place when the item can have children, ExpandAsync replaces it with
 * real children once, and RefreshAsync reloads the item and, if already expanded, its children
 * too. Changing the sort column or filter calls RequestSortingFiltering, which here sets the
 * cached cursor to null. Failures in expand and refresh are logged, not rethrown.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Eto.Forms;
using LanraVia;
using LanraVia.Db;
using LanraVia.Diagnose;

namespace BelviVo.UI.Xplorer
{
	public partial class ListPresenterTreeItem : ListPresenterItem
	{
		/// <summary>
		/// True while the child list holds only the placeholder and real children have not been
		/// loaded.
		/// </summary>
		private bool _contentUnknown;

		private bool _canHaveTreeChildren;

		private EventHandler<GridCellFormatEventArgs> _cellFormattingHandler;

		protected IEnumerable<object> _cursor;

		protected List<GridColumn> _columns;

		protected PresenterExtensions.PresenterGridColumn _sortColumn;

		private string _filter;

		public ListPresenterTreeItem(IMarkEx MarkEx)
			: base(MarkEx)
		{
		}

		public bool ContentUnknown
		{
			get
			{
				return _contentUnknown;
			}
			private set
			{
				_contentUnknown = value;
			}
		}

		public virtual bool CanHaveTreeChildren
		{
			get
			{
				return _canHaveTreeChildren;
			}
			set
			{
				_canHaveTreeChildren = value;
			}
		}

		public void ResetChildren()
		{
			// Items that cannot have children end up with an empty list; the others get the single
			// placeholder entry.
			ContentUnknown = CanHaveTreeChildren;
			Children.Clear();
			if (ContentUnknown)
			{
				Children.Add((ITreeGridItem)PresenterExtensions.Unkown);
			}
		}

		public async Task ExpandAsync()
		{
			try
			{
				if (ContentUnknown)
				{
					// Cleared before the await, so a second call during loading does not add
					// children again; if AddChildren throws, the flag stays false and expansion is
					// not retried.
					ContentUnknown = false;
					await AddChildren();
				}
			}
			catch (Exception ex)
			{
				QvxApp.Diagnose.AddEvent("ListPresenterTreeItem.Expand", EventType.Error, ex.Message, false);
			}
		}

		public async Task RefreshAsync(ListPresenter tree)
		{
			Busy = true;
			try
			{
				CloseCursor();
				await RefreshThis();
				// Children are reloaded only for an item already expanded; an unexpanded item
				// keeps its placeholder.
				if (CanHaveTreeChildren && !ContentUnknown)
				{
					await AddChildren();
					EtoHelper.RefreshItem(tree, this, true);
				}
			}
			catch (Exception ex)
			{
				QvxApp.Diagnose.AddEvent("ListPresenterTreeItem.Refresh", EventType.Error, ex.Message, false);
			}
			// Runs after the catch, so Busy returns to false even when the refresh fails.
			Busy = false;
		}

		public EventHandler<GridCellFormatEventArgs> CellFormattingHandler
		{
			get
			{
				return _cellFormattingHandler;
			}
			internal set
			{
				_cellFormattingHandler = value;
			}
		}

		protected virtual async Task RefreshThis()
		{
		}

		protected virtual async Task AddChildren()
		{
		}

		public virtual void CloseCursor()
		{
			_cursor = null;
		}

		public virtual bool CursorJobsBusy => false;

		public virtual void RequestSortingFiltering()
		{
			CloseCursor();
		}

		public virtual IMarkEx GetSelectedAsMarkex(IMark ThisMark)
		{
			return DbHelper.NewMarkEx(ThisMark, Viewmodel, QvxApp.DatabaseFactory, MarkEx);
		}

		public virtual async Task<IEnumerable<object>> GetCursor(ReportProgressDelegate Report, CancellationToken CT)
		{
			return _cursor;
		}

		public virtual List<GridColumn> GetColumns()
		{
			return _columns;
		}

		public void SetSortColumn(PresenterExtensions.PresenterGridColumn c)
		{
			// Exactly one column, the one equal to c, gets SortIndicatorToggle; all others get SortIndicatorClear.
			foreach (PresenterExtensions.PresenterGridColumn item in _columns)
			{
				if (item.Equals(c))
				{
					item.SortIndicatorToggle();
					continue;
				}
				item.SortIndicatorClear();
			}
			// Stored before RequestSortingFiltering runs, so an override of it sees the new
			// column.
			_sortColumn = c;
			RequestSortingFiltering();
		}

		public string QueryFilter
		{
			get
			{
				return _filter;
			}
			set
			{
				// Assigned first, so an override of RequestSortingFiltering reads the new filter.
				_filter = value;
				RequestSortingFiltering();
			}
		}
	}
}
