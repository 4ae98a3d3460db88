/*
 * Shows the legend of the selected map item in a tab and records whether that legend should appear
 * when the item is opened. CreateContent builds the panel and checkbox; LazyLoad then calls
 * Refresh, which fills the panel with a web view, a scrollable bitmap or a hint label. The
 * checkbox state is stored in flag 512 of saved marks or, for unsaved ones, in a settings list of
 * legend files. GetIndividualValuesForCheckbox reads that state and SaveChanges writes it back.
 * The static GetLegend(object) checks a mark in the background and opens a legend dialog on the UI
 * thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Forms;
using LanraVia;
using LanraVia.Db;
using Eto.Drawing;
using System.Threading.Tasks;
using LanraVia.Files;

namespace BelviVo.UI.Xplorer
{
    public class MapLegend : LazyTabPage, IDetails
    {
        DetailsControl _details;

        Panel _panel;
        LabelCheckbox? _showOnOpenCommand;

        public MapLegend(DetailsControl details)
        {
            Text = LanraVia.Localization.AppResources.TextLegend;
            CreateContentFunc = CreateContent;
            _details = details;
        }

        /// <summary>
        /// A new empty list is returned on every read, so this tab adds no toolbar commands.
        /// </summary>
        List<Command> IDetails.ToolbarCommands
        {
            get
            {
                List<Command> result = new List<Command>();
                return result;
            }
        }

        Control CreateContent()
        {
            _showOnOpenCommand = new LabelCheckbox(LanraVia.Localization.AppResources.LegendShowOnLoad);
            _showOnOpenCommand.OnNewValue += ShowOnOpenCommand_NewValue;
            _panel = new Panel();
            return StandardLayouts.VerticalMargin(new object[] { new StackLayoutItem(_panel, HorizontalAlignment.Stretch, true), _showOnOpenCommand });
        }

        /// <summary>
        /// A new mark has its setting written directly through SaveChanges. Any other selection is
        /// saved through the shared details control instead.
        /// </summary>
        void ShowOnOpenCommand_NewValue(Control sender)
        {
            if (_details._selection.IsNewMark)
            {
                WhatsChanging whatsChanging = WhatsChanging.Settings;
                SaveChanges(ref whatsChanging);
            }
            else
            {
                _details.Save(true, true);
            }
        }

        internal override void LazyLoad()
        {
            base.LazyLoad();
            Refresh();
        }

        public void Refresh()
        {
            // The panel and checkbox used below are only created by CreateContent, so nothing is
            // done while the tab still awaits its lazy load.
            if (NeedLazyLoad)
                return;

            _panel.Content = null;
            // Stays true for a multi-selection, so the checkbox remains enabled and shows the
            // stored values without any legend content.
            bool visible = true;
            if (_details._selection.IsSingle)
            {
                visible = GetLegend(_details._selection.MarkExFirstItem, out string legend, out bool isWebContent);
                if (visible)
                {
                    if (isWebContent)
                    {
                        _panel.Content = CreateWebViewContent(Helper.ToUrl(legend));
                    }
                    else
                    {
                        var image = new ImageView();
                        _panel.Content = new Scrollable() { Content = image };
                        image.Image = new Bitmap(legend);
                    }
                }
                else
                {
                    // When no legend exists, GetLegend has replaced legend with the resolved map
                    // path, which the hint text shows.
                    _panel.Content = new Label()
                    {
                        Text = string.Format(LanraVia.Localization.AppResources.LegendHint1, legend)
                    };
                }
            }

            // The list passed on holds distinct values, so two marks with different flags give one
            // true and one false entry.
            _showOnOpenCommand!.Enabled = visible;
            if (visible)
                _showOnOpenCommand!.SetValue(GetIndividualValuesForCheckbox(_details._selection));
            else
                _showOnOpenCommand!.SetValue(false);
        }

        /// <summary>
        /// Only the starting URL is loaded inside the view. Navigation to any other URI is
        /// cancelled and opened externally, and so is every new-window request.
        /// </summary>
        WebView CreateWebViewContent(string url)
        {
            WebView result = new WebView();
            result.Url = new Uri(url);
            result.DocumentLoading += (s, e) =>
            {
                if (e.Uri.OriginalString != url)
                {
                    e.Cancel = true;
                    Helper.OpenUrl(e.Uri.AbsoluteUri);
                }
            };
            result.OpenNewWindow += (s, e) =>
            {
                e.Cancel = true;
                Helper.OpenUrl(e.Uri.AbsoluteUri);
            };
            return result;
        }



        public void SaveChanges(ref WhatsChanging whatsChanging)
        {
            // Nothing is saved before the checkbox exists or while it holds no value.
            if(_showOnOpenCommand == null) return;
            if (_showOnOpenCommand.HasValue)
            {
                SetLegendDontShowOnLoad(_details._selection, _showOnOpenCommand.Value!.Value);
            }
        }

        /// <summary>
        /// The argument must be an IMarkEx. Lookup runs on a worker thread, and the dialog is
        /// created through Application.Invoke on the UI thread. First takes the single value of a
        /// one-mark selection.
        /// </summary>
        public static void GetLegend(object? markEx)
        {
            IMarkEx mark = (IMarkEx)markEx!;
            Task.Run(() =>
            {
                bool exist = GetLegend(mark, out string legend, out bool isWebContent);
                if (exist)
                {
                    var selection = new Selection(mark);
                    if(System.Linq.Enumerable.First<bool>(MapLegend.GetIndividualValuesForCheckbox(selection)))
                        Eto.Forms.Application.Instance.Invoke(() => QvxApp.XplorerManager.InfoDialogs.CreateDetail(new Selection(mark), null, null, typeof(MapLegend), null, null, null));

                }

            });
        }

        /// <summary>
        /// A map supplies both the legend and a fallback path. Drawings and waypoints use their
        /// legend file as web content. The result is true only for a non-empty legend; otherwise
        /// legend becomes the real path of that fallback.
        /// </summary>
        static bool GetLegend(object? markEx, out string legend, out bool isWebContent)
        {
            string path = "";
            legend = "";
            isWebContent = false;

            if (markEx is MapEx)
            {
                legend = ((MapEx)markEx).GetLegend(out path, out isWebContent);
            }
            else if (markEx is DrawingEx)
            {
                legend = ((DrawingEx)markEx).LegendFile;
                isWebContent = true;
            }
            else if(markEx is WaypointEx)
            {
                legend = ((WaypointEx)markEx).LegendFile;
                isWebContent = true;
            }

            if (!string.IsNullOrEmpty(legend))
                return true;
            legend = Rootfolder.ToRealPath(path);
            return false;
        }

        /// <summary>
        /// show true keeps the legend showing on open. Saved marks store it in flag 512, the same
        /// flag GetIndividualValuesForCheckbox reads.
        /// </summary>
        private static void SetLegendDontShowOnLoad(Selection list, bool show)
        {
            string legend;
            foreach (var markEx in list)
            {
                if (markEx.Mark.Id != 0)
                {
                    int flags = markEx.Mark.Flags;
                    HelperX.FlagSet(ref flags, 512, show);
                    markEx.Mark.Flags = flags;
                    continue;
                }

                // Marks with Id 0 have no stored flags, so their state goes into the settings
                // list, which is created on first use.
                if (QvxApp.Settings.Maps.DontShowLegendOnLoad == null)
                    QvxApp.Settings.Maps.DontShowLegendOnLoad = new List<string>();

                if (markEx is DrawingEx)
                    legend = ((DrawingEx)markEx).LegendFile;
                else if (markEx is WaypointEx)
                    legend = ((WaypointEx)markEx).LegendFile;
                else
                    legend = string.Empty;

                // Removing first means this code never adds a duplicate: turning show off twice
                // still leaves one entry, and turning it on removes it.
                QvxApp.Settings.Maps.DontShowLegendOnLoad.Remove(legend);
                if (!show)
                    QvxApp.Settings.Maps.DontShowLegendOnLoad.Add(legend);
            }
        }



        /// <summary>
        /// Distinct reduces the values to one element when all marks agree and two when they
        /// differ. For a new mark the value is true unless its legend file is listed in settings.
        /// </summary>
        static List<bool> GetIndividualValuesForCheckbox(Selection list)
        {
            if (list.IsNewMark) 
            {
                if (QvxApp.Settings.Maps.DontShowLegendOnLoad == null)
                    return new List<bool> { true };

                var markEx = list.MarkExFirstItem;
                string legend = string.Empty;
                if (markEx is DrawingEx)
                    legend = ((DrawingEx)markEx).LegendFile;
                else if (markEx is WaypointEx)
                    legend = ((WaypointEx)markEx).LegendFile;

                return new List<bool> { !QvxApp.Settings.Maps.DontShowLegendOnLoad!.Contains(legend) };
            }

            return list.Select(s => HelperX.IsFlagSet(s.Mark.Flags, 512)).Distinct().ToList();
        }

    }
}
