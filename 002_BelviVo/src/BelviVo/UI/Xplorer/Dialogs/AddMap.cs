/*
 * Shows a modal dialog where the user picks one of three ways to add a map, then builds the new
 * maps from that choice. The enum group box is given a static settings object, and the OK action
 * reads the chosen option from it. Importing from a file runs the active explorer's import
 * command. The two web-tile options each create a map and turn it into a mark under the
 * destination. Errors are shown to the user rather than thrown, and the collected selection is
 * returned once the dialog closes.
 */
using BelviVo.Settings.Controls;
using LanraVia.Db;
using LanraVia.Localization;
using SylaNor.Maps.Source;
using Eto.Drawing;
using Eto.Forms;
using LanraVia.Tiles;
using System.Threading.Tasks;
using System;
using SkiaSharp;
using System.Collections.Generic;
using SylaNor.Maps;
using static LanraVia.Db.FeatureImporterProc;

namespace BelviVo.UI.Xplorer.Dialogs
{
    public class AddMap
    {
        class AddMapSettings
        {
            /// <summary>
            /// Until the user chooses otherwise, the dialog starts on single-file import.
            /// </summary>
            public NewMapOtion Option { get; set; } = NewMapOtion.ImportSingleMapFromFile;
        }
        enum NewMapOtion
        {
            ImportSingleMapFromFile=1,
            WebTileMapLocalFolder=2,
            WebTileMapOnline=3,
        }

        /// <summary>
        /// Static, so the option picked last time is still selected the next time Add is called.
        /// </summary>
        static AddMapSettings settings = new AddMapSettings();
        public static async Task<Selection> Add(Selection destination)
        {
            {
                var chk =new CheckBox();
                chk.Text = (Wj.SJ0.Q903(187454));
                chk.Checked = false;
                chk.ToolTip = (Wj.SJ0.Q903(187474));

                
                // Stays empty unless the OK action creates a web-tile map.
                var newmaps = new Selection();
                
                // The option list and the label list are matched by position, so their order must
                // stay in step.
                var layoutSelect = new EnumSettingGroupboxControl<NewMapOtion>(AppResources.TypeOfMap, settings, (Wj.SJ0.Q903(187438)),
                            new List<NewMapOtion>() { NewMapOtion.ImportSingleMapFromFile, NewMapOtion.WebTileMapLocalFolder, NewMapOtion.WebTileMapOnline },
                            new List<string>() { AppResources.enum_NewMapOtion_ImportSingleMapFromFile, AppResources.enum_NewMapOtion_WebTileMapLocalFolder, AppResources.enum_NewMapOtion_WebTileMapOnline }
                        );
                var layout=StandardLayouts.VerticalMargin(  layoutSelect ,chk);

                Action okButton = () =>
                {
                    IDbOperations dbop = null;
                    try
                    {
                        if (settings. Option== NewMapOtion.ImportSingleMapFromFile)
                        {
                            // Adds nothing to newmaps, so this option returns an empty selection.
                            QvxApp.XplorerManager.Active.ImportCommand.Execute();
                        }
                        else 
                        if (settings.Option == NewMapOtion.WebTileMapLocalFolder)
                        {
                            var folder = (string)SelectFolderDialogEx.SelectFolder( FileDialogPurpose.ImportWebTilesLocal, LanraVia.Localization.AppResources.SelectRootTiles, null, QvxApp.MainWindow);
                            // A cancelled picker yields null, and the action ends without creating
                            // a map.
                            if (string.IsNullOrEmpty(folder))
                                return;

                            var tiles = new LocalWebTileManager( null);
                            // A null map means nothing was imported, so no mark is added.
                            var map=tiles.Import(folder, chk.Checked.Value);                            
                            if(map!=null)
                               newmaps.Add(DbHelper.NewMarkEx(map, destination.DestViewmodel, dbop));
                        }
                        else if (settings.Option == NewMapOtion.WebTileMapOnline)
                        {
                            var mapsource = new MercatorTileMapSource( );
                            var map= mapsource.BaseMap();
                            if(map!=null)
                               newmaps.Add(DbHelper.NewMarkEx(map, destination.DestViewmodel, dbop));
                        }

                        // Every mark created in this run is filed under the id of the
                        // destination's first item.
                        foreach (var i in newmaps)
                            i.Mark.IdCat = destination.MarkFirstItem.Id;


                    }
                    catch (Exception ex)
                    {
                        // The user sees the failure as a message, and any marks already added stay
                        // in newmaps.
                        Helper.ShowErrorMessage(ex);
                    }
                };

                var ok = new DialogEx(AppResources.CreateNewMap, (string)AppResources.SelectTypeOfMap, layout, Wj.SJ0.Q903(187564), okButton, true, true, false);
                // Awaiting the dialog ensures newmaps is final before it is returned.
                await ok.ShowModalAsync();
                return newmaps; 
            }
        }
    }
}
