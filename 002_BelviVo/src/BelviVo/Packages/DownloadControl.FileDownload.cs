/*
 * Downloads a package file from its URL into the app's downloads folder, imports it, and refreshes
 * the app and list on success. A right-click on a list row opens a context menu offering Download,
 * plus Remove when the row's status is known. Progress and errors go through the shared
 * `_progress` reporter.
 */
using LanraVia;
using LanraVia.Packages;
using static LanraVia.Packages.PackageManager;
using static LanraVia.Packages.QvFiles;

using BelviVo;
using BelviVo.Packages;
using BelviVo.UI;
using BelviVo.UI.Xplorer;

using Wj;

using Eto.Forms;

using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using static Wj.SJ0;

using File = LanraVia.Packages.QvFiles.File;

namespace BelviVo.Packages;

public partial class DownloadControl: TableLayout, IPresenterExtra
{
	public async Task DownloadFile(File qvfile)
	{
		try
		{
			var dwndir = QvxApp.DownloadsDir;
			// The local name is the last '/' segment of the URL, so ".../pkg/a.zip" becomes
			// "a.zip" under the downloads folder, replacing any file already there.
			string filename = Path.Combine(dwndir, qvfile.Url.Split('/').Last());

			FileStream outStream = null;

			if( System.IO.File.Exists( filename ) )	System.IO.File.Delete( filename );

			_progress.ReportProgress( N[180266], eReportStatus.Info, 0 ) ;

			outStream = System.IO.File.Create( filename );

			bool downloaded;
			// The stream is disposed before importing, so the importer reads a complete, closed
			// file.
			using( outStream )
				downloaded = await HelperWeb.DownloadFile( qvfile.Url, outStream, _progress.ReportProgress, false );

			// A failed download returns without importing or reporting an error here.
			if( !downloaded )	return;

			var importer = new PackageImporter();

			await importer.ImportAsync( filename,
										 _progress.ReportProgress,
										 qvfile,
										 _filelist.Name,
										 true );

			// Only a non-empty import updates commands, shows the first imported mark, sets the
			// status to Downloaded and reloads the list.
			if( !importer.Imported.IsEmpty )
			{
				await QvxApp.CommandManager.UpdateAfterNew( importer.Imported, false );
				await QvxApp.XplorerManager.ShowMark( importer.Imported.MarkExFirstItem );

				qvfile.VersionInfo = eNewPackageStatus.Downloaded;

				_list.ReloadData();
			}
		}
		catch( Exception zmk )
		{	_progress.ReportProgress( N[180298], eReportStatus.Error, 0			) ;
			Helper.ShowErrorMessage( zmk, false												) ;
		}
	}

	public async Task DeleteFile(File qmpfile)
	{
		await OnDelete( qmpfile );
	}

	protected override async void OnMouseDown(MouseEventArgs mdevargs)
	{
		// Only the alternate (right) button opens the menu.
		if( mdevargs.Buttons != MouseButtons.Alternate )	return;

		var currentlistitem = _list.SelectedItem as ListPresenterItem;
		var menuitems = new System.Collections.Generic.List<Eto.Forms.MenuItem>();

		if( currentlistitem == null )	return;

		var ittg = ((UI.Xplorer.PackagefilesTreeGridItem)currentlistitem).File;
		// An Unknown status gets only Download; any other status also gets Remove.
		if( ittg.VersionInfo == eNewPackageStatus.Unknown )		//Doesn't exist
		{
			var menuDownload = new Eto.Forms.ButtonMenuItem { Text = N[180205] };
			menuitems.Add( menuDownload );

			menuDownload.Click += async (_, _) => await DownloadFile( ittg );
		}
		else
		{
			var menuDownload = new Eto.Forms.ButtonMenuItem { Text = N[180205] };
			var menuRemove = new Eto.Forms.ButtonMenuItem { Text = N[180219] };
			menuitems.Add( menuDownload );
			menuitems.Add( menuRemove );

			menuDownload.Click += async (_, _) => await DownloadFile( ittg );
			menuRemove.Click += async (_, _) => await DeleteFile( ittg );
		}
		mdevargs.Handled = true;

		var p = new ContextMenu( menuitems );
		p.Show( this );
	}
}
