/*
 * Row item for a file on the package server that shows the file's fields and loads its thumbnail
 * when the icon is requested. Finished loads are queued in a shared static set. A single static UI
 * timer, ticking every second, asks each queued item's parent list to reload that row, so several
 * loads are refreshed in one pass.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Eto.Drawing;
using Eto.Forms;
using static LanraVia.Packages.QvFiles;

namespace BelviVo.UI.Xplorer
{
	/// <summary>
	///     Information displayed in a row regarding files on the package server
	/// </summary>
	public class PackagefilesTreeGridItem : ListPresenterItem
	{
		static DateTime _last;
		ListPresenter _parent;
		public PackagefilesTreeGridItem(File file, ListPresenter parent) : base(null)
		{
			_parent = parent;
			File = file;
		}

		public File File { get; private set; }

		public string Name => File.Name;
		public string DateCatSize => File.DateCatSize;
		public string Info => File.Info;
		public string Version => File.NewestAsset?.Version;
		public string Creator => File.Creator;

		async Task SetupThumbnailbitmap()
		{
			if (File.ThumbnailImage != null) return;
			if (string.IsNullOrEmpty(File.Thumbnail)) return;
			if (_busyLoading) return;

			_busyLoading = true;
			var img = await EtoHelper.N4n(File.Thumbnail);
			// An image is kept only if it is at most 300 by 300. A larger or null result leaves
			// ThumbnailImage null, so the next icon request tries again.
			if (img != null && img.Width <= 300 && img.Height <= 300)
				File.ThumbnailImage = img;

			_busyLoading = false;
			StartRefreshTimer();
		}

		public override Image WebIcon
		{
			get
			{
				// The load is not awaited, so the current image, possibly null, is returned at
				// once; the row is redrawn later through the refresh timer.
				SetupThumbnailbitmap();
				return File.ThumbnailImage as Image;
			}
		}

		static UITimer RefreshTimer;
		static bool timerrefresh;
		static readonly HashSet<PackagefilesTreeGridItem> _refreshItems = new HashSet<PackagefilesTreeGridItem>();
		bool _busyLoading;

		void StartRefreshTimer()
		{
			if (RefreshTimer == null)
			{
				RefreshTimer = new UITimer();
				RefreshTimer.Interval = 1.0;
				RefreshTimer.Elapsed += RefreshTimer_Elapsed;
				RefreshTimer.Start();
			}

			_refreshItems.Add(this);
			timerrefresh = true;
		}

		void RefreshTimer_Elapsed(object sender, EventArgs e)
		{
			if (timerrefresh)
			{
				var items = new List<PackagefilesTreeGridItem>(_refreshItems);
				_refreshItems.Clear();
				foreach (var item in items)
					item._parent.ReloadItem(item);
			}
			// The timer keeps running, but later ticks do nothing until another item is queued.
			timerrefresh = false;
		}
	}
}
