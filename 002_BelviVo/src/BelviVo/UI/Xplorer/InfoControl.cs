/*
 * Shows the info text of the selected marks in a lazily refreshed tab, beneath a details panel
 * chosen by selection type. The info appears in a web view when every selected mark shares one
 * HTML info and the "H" checkbox is checked, and in an editable text box otherwise. The
 * constructor wires events and builds the layout, Refresh reloads both panels, and SaveChanges
 * writes the text back to all selected marks. The checkbox Tag works as a flag: while it is
 * non-null, CheckedChanged is ignored, and the first Refresh sets Checked from the data and then
 * clears it.
 */
using Eto.Forms;
using LanraVia.Db;
using LanraVia.Localization;
using System;
using System.Collections.Generic;
using System.Linq;

using static LanraVia.Extensions;
using static LanraVia.HelperX;

namespace BelviVo.UI.Xplorer
{
    public class InfoControl : LazyTabPage, IDetails
    {
        LabelTextbox _txtInfo;
        Label lblComment;

        bool _isHtml;
        CheckBox _htmlCommand;

        public InfoControl(DetailsControl details)
        {
            _details = details;

            Selection selection = _details._selection;

            // Editing is allowed only for writable or new basic-database selections that are not
            // databases, connections, folders or cloud/FTP/file items.
            bool allowEdit = (selection.IsWritable || selection.IsBasicDatabaseMarkNew)
                && !selection.IsDbs
                && !selection.IsConnection
                && !selection.IsFolders
                && !selection.IsCloudOrFtpOrFile;

            _txtInfo = new LabelTextbox("", "", 0, 0, true, allowEdit, "");
            // When the selected text is a web URL, it is wrapped as an HTML link and the whole
            // text is converted to HTML if needed, so the link stays active; the details are saved
            // in either case.
            _txtInfo.OnNewValue += value =>
            {
                string info = _txtInfo.SelectedText;
                if (info.IsWebUrl())
                {
                    _txtInfo.SelectedText = HtmlLink(info, null, false);

                    if (!_txtInfo.Text.IsHtml())
                    {
                        _txtInfo.Text = _txtInfo.Text.ToHtml(false);
                        _isHtml = true;
                    }
                }

                _details.Save(true, false);
            };

            lblComment = new Label() { Text = AppResources.Comment };
            _htmlCommand = new CheckBox() { Text = "H", ToolTip = "Email WebLink ... Comment Active HTML/Text", Tag = "InfoControlMarkPoints" };
            _htmlCommand.CheckedChanged += (_, __) =>
            {
                // Skips the change Refresh makes while syncing the checkbox, since Tag is cleared
                // only after Checked is set.
                if (_htmlCommand.Tag != null)
                    return;

                var isHtml = _htmlCommand.Checked;
                // Turning HTML view on first saves pending text edits, because the web view then
                // replaces the text box.
                if (isHtml == true)
                {
                    var whatsChanging = WhatsChanging.Text;
                    SaveChanges(ref whatsChanging);
                }

                Refresh();
            };

            _info = new Panel();

            var details0 = selection.MarkExFirstItem as IMarkWithPointsEx;

            // A MoreData factory on the first item takes priority; otherwise the selection type
            // picks the panel, with MoreInfoNone as the fallback.
            var moreData = details0?.MoreData?.DetailsMoreDataFunc;
            if (moreData != null)
            {
                _moreInfo = (IDetails)((IMarkWithPointsEx)selection.MarkExFirstItem).MoreData.DetailsMoreDataFunc(details);
            }
            else if (selection.IsDrawingEntities)
            {
                _moreInfo = new MoreInfoDrawingEntities(details);
            }
            else if (selection.IsMarkpoints)
            {
                _moreInfo = new MoreInfoPoint(details);
            }
            else
            {
                _moreInfo = selection.IsDbs && !selection.IsCloudOrFtpOrFile
                    ? new MoreInfoDb(details)
                    : selection.IsFolders
                        ? (IDetails)new MoreInfoFolders(details)
                        : selection.IsConnection
                            ? (IDetails)new MoreInfoConnection(details)
                            : new MoreInfoNone();
            }

            StackLayout layout = StandardLayouts.VerticalMargin(_moreInfo, lblComment, new StackLayoutItem { Control = _info, Expand = true, HorizontalAlignment = HorizontalAlignment.Stretch }, _htmlCommand);

            Text = AppResources.Info;

            Content = layout;
        }

        public void Refresh()
        {
            NeedRefresh = false;

            _moreInfo.Refresh();

            var selectionInfos = _details._selection.Select(markEx => markEx.Mark.Info).Distinct().ToList();

            // HTML view needs exactly one distinct info: two marks with different infos give a
            // count of 2 and fall back to the text box.
            _isHtml = selectionInfos.Count == 1 && selectionInfos[0].IsHtml();

            if (_htmlCommand.Tag != null)
            {
                _htmlCommand.Checked = _isHtml;
                _htmlCommand.Tag = null;
            }

            if (_isHtml && _htmlCommand.Checked == true)
            {
                _info.Content = InfoWebView;

                var absolutePath = (Uri)null;
                InfoWebView.LoadHtml(selectionInfos[0], absolutePath);
                return;
            }

            _info.Content = _txtInfo;
            // The text box receives the full distinct list, so mixed selections are shown there.
            _txtInfo.SetValue(selectionInfos);
        }

        WebView _webView;
        WebView InfoWebView
        {
            get
            {
                if (_webView == null)
                {
                    // Created on first use; new-window requests are cancelled and the URL is
                    // opened through Helper.OpenUrl instead.
                    var webView = _webView = new WebView();
                    webView.OpenNewWindow += (_, e) =>
                    {
                        // let's cancel here since we want to open url in new window
                        e.Cancel = true;

                        Helper.OpenUrl(e.Uri.AbsoluteUri);
                    };
                }

                return _webView;
            }
        }

        public void SaveChanges(ref WhatsChanging whatsChanging)
        {
            _moreInfo.SaveChanges(ref whatsChanging);

            for (int i = 0; i < _details._selection.Count; i++)
            {
                // In HTML view the text box is hidden, so mark infos are left unchanged.
                if (_isHtml && _htmlCommand.Checked == true)
                    continue;

                // The same text is written to every selected mark, and only when the text box
                // reports a value.
                if (_txtInfo.HasValue)
                    _details._selection[i].Mark.Info = _txtInfo.Text;
            }
        }

        List<Command> IDetails.ToolbarCommands
        {
            get
            {
                // Returns a fresh list, so callers do not share the details panel's own
                // collection.
                var result = new List<Command>();
                result.AddRange(_moreInfo.ToolbarCommands);
                return result;
            }
        }

        DetailsControl _details;
        Panel _info;
        IDetails _moreInfo;


        internal override void TabSelected()
        {
            base.TabSelected();
            // Refresh is deferred until the tab is shown and only runs when marked as needed.
            if (!NeedRefresh)
                return;
            Refresh();
        }
    }
}
