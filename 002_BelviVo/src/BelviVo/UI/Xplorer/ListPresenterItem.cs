/*
 * Tree grid row that wraps an IMarkEx and exposes its view model, mark, name and UID for display
 * and sorting. It also holds busy and connected flags: their setters ignore unchanged values and
 * raise PropertyChanged through Application.Instance.Invoke. A change to Connected also starts a
 * background update through the command manager. SetConnectedStatus sets the same flag with no
 * notification. PropertyChanged handlers are added and removed without locks.
 */
#pragma warning disable IDE1006
#pragma warning disable IDE0054
#pragma warning disable IDE0100
#pragma warning disable IDE0059
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.ComponentModel;
using System.IO;
using Eto.Forms;
using Eto.Drawing;
using LanraVia.Db;

namespace BelviVo.UI.Xplorer
{
	public partial class ListPresenterItem : TreeGridItem, INotifyPropertyChanged, IGridItemMark
	{
		private bool _busy;
		public bool Busy
		{
			get
			{
				return _busy;
			}
			set
			{
				if (value == _busy)
					return;
				_busy = value;
				// When no Application instance exists, the new value is still stored but no
				// notification is raised.
				Application.Instance?.Invoke(() => NotifyPropertyChanged(Wj.SJ0.Q903(149296)));
			}
		}

		private bool _connected;
		public bool Connected
		{
			get
			{
				return _connected;
			}
			set
			{
				if (value == _connected)
					return;
				_connected = value;
				Application.Instance?.Invoke(() => NotifyPropertyChanged("Connected"));
				// This runs on every change, to false as well as to true; the setter does not wait
				// for it.
				Task.Run(DelayedCheckDataSizeAsync); // fetch this in the background
			}
		}

		internal void SetConnectedStatus() // faster Connected update (no UI notification)
		{
			// Only the field changes, so the background update in the setter does not run either.
			_connected = true;
		}

		private IMarkEx _markEx = default;
		public IMarkEx MarkEx
		{
			get => _markEx;
			set
			{
				_markEx = value;
			}
		}

		public virtual ViewModel Viewmodel
		{
			get
			{
				// MarkEx is read once, so the null check and the access use the same object.
				var m = MarkEx;
				if (m is null)
					return null;
				return m.Viewmodel;
			}
		}

		public IMark Mark
		{
			get
			{
				var m = MarkEx;
				if (m is null)
					return null;
				return m.Mark;
			}
		}

		private EnumsConsts.eDatatypes _datatype = default;
		public EnumsConsts.eDatatypes Datatype
		{
			get
			{
				return _datatype;
			}
			set
			{
				_datatype = value;
			}
		}

		/// <summary>
		/// Each read builds a new UID from whatever MarkEx holds at that moment.
		/// </summary>
		public UID Uid => UID.Create(MarkEx);

		private readonly Image _icon;
		private readonly Image _webIcon;
		private readonly string _sortKey;

		protected virtual Image Icon
		{
			get
			{
				return _icon;
			}
		}

		public virtual Image WebIcon
		{
			get
			{
				return _webIcon;
			}
		}

		public virtual string SortKey
		{
			get
			{
				return _sortKey;
			}
		}

		public virtual string NameStatus
		{
			get
			{
				IMark im = Mark;
				if (im is null)
					return null;
				return im.Name;
			}
		}

		private PropertyChangedEventHandler _propertyChanged;

		public event PropertyChangedEventHandler PropertyChanged
		{
			add
			{
				PropertyChangedEventHandler ps, v;
				// The combined delegate is stored only if the field still holds the snapshot; if
				// another thread changed it in between, the loop retries.
				do
				{
					ps = _propertyChanged;
					v = (PropertyChangedEventHandler)Delegate.Combine(ps, value);
				}
				while (Interlocked.CompareExchange(ref _propertyChanged, v, ps) != ps);
			}
			remove
			{
				PropertyChangedEventHandler ps, v;
				do
				{
					ps = _propertyChanged;
					v = (PropertyChangedEventHandler)Delegate.Remove(ps, value);
				}
				while (Interlocked.CompareExchange(ref _propertyChanged, v, ps) != ps);
			}
		}
		public void NotifyPropertyChanged(string propertyName)
		{
			// The local copy keeps a concurrent removal from emptying the field between the null
			// check and the call.
			PropertyChangedEventHandler handler = _propertyChanged;
			handler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		private async Task DelayedCheckDataSizeAsync()
		{
			// The current MarkEx is wrapped in a new Selection.
			await QvxApp.CommandManager.UpdateAfterNew(new Selection(MarkEx), true);
		}
	}
}
