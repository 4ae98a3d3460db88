using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Eto.Forms;
using LanraVia.Db;
using static LanraVia.Db.EnumsConsts;

namespace BelviVo.Import
{
    public partial class ImportDialogs
    {
        /// <summary>
        /// Imports the files, whatever their kind, into the destination and refreshes it.
        /// </summary>
        static async Task ImportToQdb(string[] files, Selection destination, Action<Selection> refresh)
        {
            await ImportFiles(files, new List<eDatatypes> { eDatatypes.All }, destination);
            refresh?.Invoke(destination);
        }

        /// <summary>
        /// Imports photos (single files or the files of a folder) into the destination.
        /// </summary>
        static async Task AddExternalMedia(string[] files, Selection destination, bool singlefiles = false)
        {
            await ImportFiles(files, new List<eDatatypes> { eDatatypes.Photo }, destination);
        }

        static async Task InvokeRefreshAsync(Selection destination, Action<Selection> refresh)
        {
            await Application.Instance.InvokeAsync(() => refresh(destination));
        }

        ImportManager _factory;

        // The migration's import: the found files, each taken whole (every datatype) into a new
        // database in the default destination; its buttons are locked while it runs.
        ImportManager factory => _factory ??= new ImportManager(progress.ReportProgress);
        List<string> files => _files;
        int i;
        List<eDatatypes> datatypes = new List<eDatatypes> { eDatatypes.All };
        Selection createdbindestfolder = DefaultDest;
        Selection newmarks = new Selection();
        Control btnImport => dialog.DefaultButton;
        Control toolbar => lblFolder.Parent;

        void HideDialog()
        {
            dialog?.Close();
        }

        void OnSearchClick(object sender, EventArgs e)
        {
            Import_Handler();
        }

        void OnStartImport()
        {
            ImportrunAsync(this, EventArgs.Empty);
        }
    }
}
