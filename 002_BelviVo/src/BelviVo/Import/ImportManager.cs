/*
 * Imports marks and databases from files, reporting each step through a progress delegate given to
 * the constructor. The batch Import copies database files and restores package files into a target
 * directory, and returns how many were handled. The single-file Import picks a reader by datatype
 * and extension. It leaves the parsed marks in ImportedMarks and the marks of other datatypes in
 * CantImportMarks. CreateDatabase writes ImportedMarks into a new database, so it depends on a
 * successful single-file import first. Error messages collect in Error, and only the batch Import
 * resets Error to empty.
 */
using LanraVia;
using LanraVia.Db;
using static LanraVia.Db.EnumsConsts;
using LanraVia.Db.Statistic;
using LanraVia.Exif;
using LanraVia.Files;
using LanraVia.Gps;
using LanraVia.Localization;
using LanraVia.Xml;
using BelviVo.Packages;
using SylaNor.Maps.Source;
using QvxPhotos;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Wj;

namespace BelviVo.Import
{
    /// <summary>
    /// Results of a single-file import stay in ImportedMarks and CantImportMarks until the next
    /// import on the same instance replaces them.
    /// </summary>
    public class ImportManager
    {
        string _error;
        public string Error
        {
            get => _error;
            // Only this class changes Error: SetError appends to it, and the catch blocks of both
            // Import overloads replace it.
            private set
            {
                _error = value;
            }
        }

        /// <summary>
        /// Represents the Markes imported by the your last call to .Import()
        /// </summary>
        public List<IMarkEx> ImportedMarks { get; private set; }       
        /// <summary>
        /// Represents the Markes imported by the your last call to .Import(), but can't be imported in current database
        /// </summary>
        public List<IMarkEx> CantImportMarks { get; private set; }


        /// <summary>
        /// Reports the progress of your import back to the UI
        /// </summary>
        /// <param name="reportProgress">A delegate must match the RerportProgressDelegate signature</param>
        public ImportManager(ReportProgressDelegate reportProgress)
        {
            // The delegate may be null. ImportFile and SetError call it with ?.Invoke, and the
            // single-file Import substitutes fallbacks, but the batch Import calls it directly and
            // so needs a non-null delegate.
            _reportProgress = reportProgress;
        }

        ReportProgressDelegate _reportProgress;

        /// <summary>
        /// Copies each database file in dbfiles into destpath and restores the package files found
        /// there. The result is the number of databases copied plus what RestoreOfficialPackage
        /// returns, and entries with other extensions are ignored.
        /// </summary>
        public Task<int> Import(List<string> dbfiles, string destpath)
        {
            return Task.Run(() =>
            {
                int cnt = 0;
                // Reset at the start of each batch so HasError reflects only this run.
                Error = string.Empty;

                try
                {
                    // Each database file has its own try, so a failed copy is reported and the
                    // loop goes on to the next file.
                    foreach (string file in dbfiles.Where(db => db.EndsWithCaseInvariant(AppResources.DatabaseExtension)).ToList())
                    {
                        //reale Copy Methode
                        try
                        {
                            // The target keeps the source file name; if that path is taken,
                            // RenumberFileIfExist may return a different path together with a
                            // message.
                            string newfull = Path.Combine(destpath, Path.GetFileName(file));
                            //auf Existenz prüfen, sonst evtl. umbenennen
                            newfull = HelperFiles.RenumberFileIfExist(newfull, out string message);

                            // The rename message is shown with a success status, not an error, and
                            // the copy goes ahead.
                            if (!string.IsNullOrEmpty(message))
                            {
                                //Zeige Meldung im UI, lass Building Thread weiter laufen
                                _reportProgress(message, eReportStatus.Successfull, 0);
                            }
                            QvxApp.DatabaseFactory.CopyDb(file, newfull, false);
                            _reportProgress(string.Format(AppResources.ImportSuccessful, Path.GetFileNameWithoutExtension(newfull)), eReportStatus.Successfull, 0);
                            // Counted only after both the copy and its success report return
                            // without throwing.
                            cnt++;
                        }
                        catch (Exception ex)
                        {
                            _reportProgress(HelperX.CreateExeptionMessage(ex, false), eReportStatus.Error, 0);
                        }
                    }

                    // Package files are collected and passed on together, after all databases have
                    // been handled.
                    List<string> pkgfile = dbfiles.Where(db => db.EndsWithCaseInvariant(AppResources.qvxpkgextension)).ToList();
                    if (pkgfile.Count > 0)
                    {
                        // If this check fails, its message is reported as an error and no package
                        // is restored, but databases already copied still count.
                        if (!HelperQv7.TestOfficalMapPackages(out string err))
                        {
                            _reportProgress(err, eReportStatus.Error, 0);
                        }
                        else
                        {
                            cnt += HelperQv7.RestoreOfficialPackage(pkgfile, destpath, _reportProgress);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // An exception outside the per-file try ends the run; the message replaces
                    // Error and the count reached so far is still returned.
                    Error = ex.Message;
                }
                return cnt;
            });
        }

        /// <summary>
        /// Saves the ImportedMarks into a new database beside the source of the first selected item
        /// </summary>
        /// <param name="file">the imported file, names the new database</param>
        /// <param name="selection">the selection that gives the target directory</param>
        /// <param name="catname">category for all marks, if empty the default category of each datatype is used</param>
        /// <returns>the new database, null on failure</returns>
        public IMarkEx CreateDatabase(string file, Selection selection, string catname = null)
        {
            try
            {
                // The new database goes into the directory named by the Source of the selection's
                // first mark item.
                string dir = selection.MarkFirstItem.Source;
                // The name is the imported file's name with one substring replaced, plus the
                // database extension; the directory part of file is dropped.
                FileItem item = new FileItem
                {
                    Source = Path.Combine(dir, Path.GetFileName(file).Replace(SJ0.Q903(434), SJ0.Q903(472)) + AppResources.DatabaseExtension)
                };
                ViewModel vm = QvxApp.DatabaseFactory.OpenDatabase(item.Source, false, default(eDatatypes), true);
                // Info records the current time and the full path of the imported file.
                vm.Info = DateTime.Now.ToString() + SJ0.Q903(135986) + file;

                // Needs ImportedMarks from a prior import; if it is null the loop throws and the
                // method returns null.
                foreach (IMarkEx mark in ImportedMarks)
                {
                    // Each mark is attached to the new view model, and its category id is taken
                    // from that same view model.
                    mark.Viewmodel = vm;
                    // Without a catname each mark gets its datatype's category; with one, the id
                    // is looked up or created from that name together with the mark's datatype.
                    mark.Mark.IdCat = string.IsNullOrEmpty(catname)
                        ? vm.GetOrCreateCategorie(mark.Datatype).Id
                        : vm.GetOrCreateCategorieId(catname, mark.Datatype);
                    mark.Save(true);
                }

                return new FileEx(item, vm, null);
            }
            catch (Exception)
            {
                // Any exception, whether from opening the database or from saving a mark, makes
                // the method return null.
                return null;
            }
        }

        /// <summary>
        /// Imports a file, the MarkEx's are available in ImportedMarks, after successful import
        /// </summary>
        /// <param name="file">the file to import</param>
        /// <param name="datatype">restrict the import to eDatatype.xxx</param>
        /// <param name="progress">Progress report function may delegated to .progress</param>
        /// <param name="catprefix">stored with each imported mark</param>
        /// <param name="alwaysallow">skips the license check</param>
        /// <returns>true if import was successfull</returns>
        public async Task<bool> Import(string file, eDatatypes datatype, ReportProgressDelegate progress = null, string catprefix = null, bool alwaysallow = false)
        {
            // Progress falls back from the argument to the constructor delegate and then to the
            // main window, but only the map branch uses it, because ImportFile reports through
            // _reportProgress.
            if (progress == null)
            {
                progress = _reportProgress;
            }
            if (progress == null)
            {
                progress = new ReportProgressDelegate(QvxApp.MainWindow.ReportProgress);
            }

            // result is written inside the Task.Run lambda and read only after that task has been
            // awaited.
            bool result = false;
            try
            {
                await Task.Run(async () =>
                {
                    // Waypoint, route, track, photo and All go to the file readers, and Map builds
                    // a map item. Any other datatype leaves result false and ImportedMarks
                    // untouched.
                    if (datatype == eDatatypes.Waypoint || datatype == eDatatypes.Route || datatype == eDatatypes.Track
                        || datatype == eDatatypes.Photo || datatype == eDatatypes.All)
                    {
                        result = await ImportFile(file, datatype, alwaysallow);
                    }
                    else if (datatype == eDatatypes.Map)
                    {
                        MapItem mapitem = await MapSourceFactory.FromFileAsync(file, progress);
                        if (mapitem != null)
                        {
                            // A map import replaces ImportedMarks with a single map entry.
                            ImportedMarks = new List<IMarkEx>
                            {
                                new MapEx(mapitem, null)
                            };
                            result = true;
                        }
                    }

                    // Post-processing runs only on success, when ImportedMarks is known to be
                    // non-null and non-empty.
                    if (result)
                    {
                        // Track statistics are recomputed for every imported track before the
                        // marks are handed back.
                        foreach (IMarkEx track in ImportedMarks.Where(t => t is TrackEx))
                        {
                            StatsManager.UpdateTrackStatistic(track.Mark, track.Track);
                        }

                        // Source keeps only the file name, e.g. "/data/trip.gpx" gives "trip.gpx".
                        string source = Path.GetFileName(file);
                        foreach (IMarkEx mark in ImportedMarks)
                        {
                            mark.Mark.Source = source;
                            // catprefix, possibly null, is stored in Name2 of every mark.
                            mark.Name2 = catprefix;
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                // Error is replaced, not appended, by a prefix, the file path and the exception
                // message; result keeps whatever value it had when the exception was thrown.
                Error = SJ0.Q903(181870) + file + Environment.NewLine + ex.Message;
            }
            return result;
        }

        /// <summary>
        /// Takes a lower-cased extension. Two specific extensions need the ImportGpx permission,
        /// and any other extension needs ImportOther.
        /// </summary>
        private bool IsImportAllowed(string ext)
        {
            if (ext == SJ0.Q903(136020) || ext == SJ0.Q903(136032))
            {
                return QvxApp.AccountManager.IsAllowed(Wj.Qjd.ImportGpx);
            }
            return QvxApp.AccountManager.IsAllowed(Wj.Qjd.ImportOther);
        }

        /// <summary>
        /// Reads the file with the reader chosen by its extension, then splits the marks by
        /// datatype. Returns true only when at least one mark of the requested datatype remains.
        /// Failures are reported, appended to Error, and give false.
        /// </summary>
        private async Task<bool> ImportFile(string file, eDatatypes datatype, bool alwaysallow = false)
        {
            bool res = false;
            try
            {
                // Lower-cased so the extension comparisons below do not depend on the case of the
                // file name.
                string ext = Path.GetExtension(file).ToLower();
                // The thrown message is caught below and goes through SetError like any other
                // failure.
                if (!alwaysallow && !IsImportAllowed(ext))
                {
                    throw new Exception(AppResources.AccountFunctionNoLicFound);
                }

                // Raw photos are routed into the photo branch by overriding ext. The license check
                // above has already used the real extension.
                if (datatype == eDatatypes.Photo && HelperPhotos.IsRaw(file))
                {
                    ext = SJ0.Q903(181542);
                }

                if (ext == SJ0.Q903(181558))
                {
                    _reportProgress?.Invoke(SJ0.Q903(181596) + file, eReportStatus.Info, 0);
                    GpsBabelManager md = new GpsBabelManager();
                    // ImportedMarks comes straight from the reader, and the reader's Error, if
                    // set, is reported and appended.
                    ImportedMarks = await md.UseFile(file, datatype);
                    SetError(md.Error, file);
                }
                else if (ext == SJ0.Q903(728) || ext == SJ0.Q903(181542))
                {
                    _reportProgress?.Invoke(SJ0.Q903(181624) + file, eReportStatus.Info, 0);
                    // For photos a full photo mark is built; otherwise the file's Exif data may
                    // yield one waypoint. If neither succeeds, ImportedMarks is not assigned here.
                    if (datatype == eDatatypes.Photo)
                    {
                        Photo photo = await HelperPhotos.CreatePhotoFull(file);
                        if (photo != null)
                        {
                            ImportedMarks = new List<IMarkEx> { new PhotoEx(photo, null) };
                        }
                    }
                    else if (new ExifFile(file).TryCreateWp(out WaypointEx wp))
                    {
                        ImportedMarks = new List<IMarkEx> { wp };
                    }
                }
                else if (ext == SJ0.Q903(144928) || ext == SJ0.Q903(152948))
                {
                    _reportProgress?.Invoke(SJ0.Q903(181742) + file, eReportStatus.Info, 0);
                    // The stream stays open while the reader parses it, and it is closed once the
                    // marks have been taken.
                    using (FileStream fs = File.OpenRead(file))
                    {
                        MarkFileManager md = new MarkFileManager();
                        await md.Read(fs, file);
                        ImportedMarks = md.GetMarks();
                    }
                }
                else if (ext == SJ0.Q903(152890))
                {
                    _reportProgress?.Invoke(SJ0.Q903(181770) + file, eReportStatus.Info, 0);
                    using (FileStream fs = File.OpenRead(file))
                    {
                        TomTomManager md = new TomTomManager();
                        await md.ReadItn(fs, file);
                        ImportedMarks = md.Marks;
                    }
                }
                else if (ext == SJ0.Q903(136032))
                {
                    // No start message is sent here; the package importer receives _reportProgress
                    // and reports for itself.
                    PackageImporter importer = new PackageImporter();
                    await importer.ImportAsync(file, _reportProgress, null, null, false);
                    ImportedMarks = importer.Imported;
                }
                else if (ext == SJ0.Q903(152970))
                {
                    _reportProgress?.Invoke(SJ0.Q903(181798) + file, eReportStatus.Info, 0);
                    FitManager md = new FitManager();
                    await md.ReadFit(file);
                    ImportedMarks = md.Marks;
                }
                else if (ext == SJ0.Q903(136020))
                {
                    _reportProgress?.Invoke(SJ0.Q903(181656) + file, eReportStatus.Info, 0);
                    using (FileStream fs = File.OpenRead(file))
                    {
                        GpxManager md = new GpxManager();
                        await md.Read(fs);
                        ImportedMarks = md.Marks;

                        // On this platform each imported route gets the default routing profile
                        // from the OEM config and is recalculated, one at a time, with progress
                        // discarded.
                        if (PlatformDependant.IsDORVAFEN)
                        {
                            foreach (RouteEx route in ImportedMarks.Where(m => m is RouteEx))
                            {
                                route.Profile = QvxApp.OemConfig.DefaultRoutingProfile;
                                await route.CalculateAsync(ReportProgressHelper.DummyReportProgress, false);
                            }
                        }
                    }
                }
                else if (ext == SJ0.Q903(181570))
                {
                    _reportProgress?.Invoke(SJ0.Q903(181684) + file, eReportStatus.Info, 0);
                    using (FileStream fs = File.OpenRead(file))
                    {
                        // The constructor reads the stream, so Marks is taken while the stream is
                        // still open.
                        TcxManager md = new TcxManager(fs);
                        ImportedMarks = md.Marks;
                    }
                }
                else if (ext == SJ0.Q903(181582))
                {
                    _reportProgress?.Invoke(SJ0.Q903(181712) + file, eReportStatus.Info, 0);
                    using (FileStream fs = File.OpenRead(file))
                    {
                        // Starts from an empty list, so a file with no track yields zero marks and
                        // a false result.
                        ImportedMarks = new List<IMarkEx>();

                        TrackEx track = NMEA.Import(fs, Path.GetFileNameWithoutExtension(file));
                        if (track != null)
                        {
                            ImportedMarks.Add(track);
                        }
                    }
                }
                else
                {
                    // An unsupported extension is reported as an error, with the extension
                    // upper-cased.
                    _reportProgress?.Invoke(SJ0.Q903(181826) + ext.ToUpper() + SJ0.Q903(13130) + file, eReportStatus.Error, 0);
                }

                // CantImportMarks must be built before the next line overwrites ImportedMarks.
                // HasFlag sends a mark here when its datatype has a bit that the requested
                // datatype lacks. If no list was read, both stay null.
                CantImportMarks = ImportedMarks?.Where(m => !datatype.HasFlag(m.Datatype)).ToList();
                ImportedMarks = ImportedMarks?.Where(m => datatype.HasFlag(m.Datatype)).ToList();
                // Marks with no name get generated names before the result is decided.
                meldeMappingVerwendeNummer(ImportedMarks, file);
                res = ImportedMarks != null && ImportedMarks.Count > 0;
            }
            catch (Exception ex)
            {
                SetError(ex.Message, file);
            }
            return res;
        }

        /// <summary>
        /// Empty text is ignored. Otherwise the message, built from a prefix, the file and the
        /// text, is reported as an error and appended to Error after a separator, so several
        /// failures add up.
        /// </summary>
        private void SetError(string txt, string file)
        {
            if (!string.IsNullOrEmpty(txt))
            {
                string p = SJ0.Q903(136044) + file + SJ0.Q903(13130) + txt;
                _reportProgress?.Invoke(p, eReportStatus.Error, 0);
                Error = Error + SJ0.Q903(1692) + p;
            }
        }

        /// <summary>
        /// Names each mark with an empty name after the file's base name plus "_Number" and a
        /// counter. Named marks are skipped and do not advance the counter. Example: "trip.fit"
        /// with an unnamed mark, "Home", then another unnamed mark gives "trip_Number1", "Home",
        /// "trip_Number2".
        /// </summary>
        private void meldeMappingVerwendeNummer(List<IMarkEx> marks, string txt)
        {
            if (marks == null || string.IsNullOrEmpty(txt))
            {
                return;
            }
            int cnt = 0;
            string p = Path.GetFileNameWithoutExtension(txt);
            foreach (IMarkEx mm in marks)
            {
                if (string.IsNullOrEmpty(mm.Mark.Name))
                {
                    mm.Mark.Name = $"{p}_Number{++cnt}";
                }
            }
        }



        /// <summary>
        /// True once any failure text has been stored in Error.
        /// </summary>
        public bool HasError => !string.IsNullOrEmpty(Error);

        /// <summary>
        /// Imports a Markes - shortcut that only pass one file to import, with the default datatypes
        /// </summary>
        /// <param name="file">A supported file</param>
        /// <param name="progress"></param>
        /// <returns>Awaitable, the imported Marks are in ImportedMarks</returns>
        public async Task ImportAll(string file, ReportProgressDelegate progress = null, string catprefix = null)
        {
            List<IMarkEx> marks = new List<IMarkEx>();
            // The list holds only All, so the loop calls Import exactly once.
            List<eDatatypes> datatypes = new List<eDatatypes>
            {
                eDatatypes.All
            };

            foreach (eDatatypes dt in datatypes)
            {
                // The bool result is not checked; failures show up in Error.
                await Import(file, dt, progress, catprefix, false);
                marks.AddRange(ImportedMarks);
            }

            // ImportedMarks ends as a new list of everything gathered in the loop.
            ImportedMarks = marks;
        }
    }
}
