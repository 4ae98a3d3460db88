/*
 * Builds two modal-less compiler dialogs: one compiles chosen extract files into a map database,
 * the other compiles them into routing files. Each public entry asks for input files first and
 * returns quietly if the picker is cancelled, then builds controls, a progress button and a
 * read-only results box. It wires an async start action that disables the button, runs the compile
 * and re-enables it on success or exception. The static fields start and txtResults are set by
 * CreateQmv and read by ReportProgress, so that callback only works once CreateQmv has built them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using QmvCompiler;
using LanraVia;
using LanraVia.Geo;
using LanraVia.Localization;
using LanraVia.Navi;
using LanraVia.Navi.Profiles;
using BelviVo.Renderthemes;
using BelviVo.UI;
using BelviVo.UI.Controls;
using BelviVo.UI.Icons;
using BelviVo.UI.Xplorer.Dialogs;

namespace BelviVo.QmvrCompiler
{
    /// <summary>
    /// Holds no instance state; the dialogs are built by the static methods below.
    /// </summary>
    public class CompilerUi
    {
        #region variables

        /// <summary>
        /// Progress button of the map dialog, shared with ReportProgress so the compile callback
        /// can drive it.
        /// </summary>
        private static ButtonWithProgress start;
        /// <summary>
        /// Results box of the map dialog, which ReportProgress appends status lines to.
        /// </summary>
        private static TextBoxReadonly txtResults;
        private static string lastrt = null, lasttm = null;

        #endregion

        #region Properties

        #endregion

        #region constructors

        public CompilerUi()
        {
        }

        #endregion

        #region static methods

        /// <summary>
        /// Progress callback handed to the map compile. The work runs inside
        /// Application.Instance.Invoke so the controls are touched on the UI thread, and go_on is
        /// read only after that call returns. Progress status goes to the button, whose returned
        /// flag is passed back to the caller. Any other status appends the message as a new line
        /// and pushes the caret to the end.
        /// </summary>
        public static bool ReportProgress(object message, LanraVia.eReportStatus status, int percent)
        {
            // The cast assumes every caller passes a string or null as the message.
            string msg = (string)message;
            bool go_on = true;
            Application.Instance.Invoke(() =>
            {
                switch (status)
                {
                    case LanraVia.eReportStatus.Progress:
                        go_on = start.ReportProgress(msg, status, percent);
                        break;
                    default:
                        txtResults.Append(Environment.NewLine + msg, false);
                        txtResults.CaretIndex = int.MaxValue;
                        break;
                }
            });
            return go_on;
        }

        /// <summary>
        /// Makes a toolbar-style button next to a picker that opens the picker's selection.
        /// </summary>
        private static StatusButtonEx PickerButtonGenerator(OptionPicker<string> picker)
        {
            var sbe = new StatusButtonEx(
                (s, e) =>
                {
                    // Reads SelectedItem at click time, so it opens whatever is selected then, not
                    // at creation.
                    Helper.OpenUrl(picker.SelectedItem);
                })
            {
                Image = IconFactory.GetToolbarDynamicIcon(Wj.SJ0.Q903(136062), 0, 2),
                ToolbarGroup = "",
                ToolTip = AppResources.OpenXmlExtern,
                Allowed = Wj.Qjd.QmvrCompiler,
            };
            // The button is hidden unless the expert edit mode setting is on.
            sbe.Button.Visible = QvxApp.Settings.Maps.QmvExpertEditMode;
            return sbe;
        }

        #endregion

        #region extended public methods

        #endregion

        #region extended private methods

        #endregion

        #region public methods

        /// <summary>
        /// Render themes must load before anything else; if that fails an information message is
        /// shown and no file dialog opens. Picker and checkbox changes write straight into the
        /// shared compiler settings, so choices persist beyond this dialog.
        /// </summary>
        public static async System.Threading.Tasks.Task CreateQmv()
        {
            start = new ButtonWithProgress(Wj.SJ0.Q903(12420), 0, true, true)
            {
                Padding = new Padding(0, 6),
            };
            txtResults = new TextBoxReadonly();
            // The new button's ReportProgress shows theme-loading progress before the dialog
            // exists.
            if (!await RenderThemeFactory.LoadSimpleOnly(start.ReportProgress))
            {
                Helper.Message(Wj.SJ0.Q903(182942), MessageBoxType.Information);
                return;
            }
            var settings = (CompilerSettings)QvxApp.Settings.CompilerSettings;
            List<string> files = OpenFileDialogEx.OpenMultipleFilesDialog(FileDialogPurpose.ImportPbf, AppResources.QmrSelectPbf, "", QvxApp.MainWindow);
            // Null means the user cancelled the file picker.
            if (files == null) return;

            int labelWidth = 90;
            int valueWidth = 150;

            var rtPicker = new OptionPicker<string>(Wj.SJ0.Q903(183072), labelWidth, valueWidth, 0);
            rtPicker.ValueLabels = RenderThemeFactory.NamesRt;
            rtPicker.Values = RenderThemeFactory.FilesRt;
            // The starting selection comes from the settings, matched against the theme file list.
            rtPicker.SelectedItem = settings.DetermineCurrentDefaultRt(RenderThemeFactory.FilesRt);
            rtPicker.OnNewValue += v => settings.DefaultRt = v;
            StatusButtonEx rtButton = PickerButtonGenerator(rtPicker);

            var tmPicker = new OptionPicker<string>(Wj.SJ0.Q903(183098), labelWidth, valueWidth, 0);
            tmPicker.ValueLabels = RenderThemeFactory.NamesTm;
            tmPicker.Values = RenderThemeFactory.FilesTm;
            tmPicker.SelectedItem = settings.DetermineCurrentDefaultTm(RenderThemeFactory.FilesTm);
            tmPicker.OnNewValue += v => settings.DefaultTm = v;
            StatusButtonEx tmButton = PickerButtonGenerator(tmPicker);

            // The project name defaults to the first chosen file's name without extension, e.g. a
            // file named region.pbf gives region.
            var txtName = new LabelTextbox(Wj.SJ0.Q903(8338), Path.GetFileNameWithoutExtension(files.First()), labelWidth, 0, false, true, "");
            var txtInfo = new LabelTextbox(AppResources.Properties,
                Wj.SJ0.Q903(183122) + DateTime.Now.ToString() + Wj.SJ0.Q903(183142) + QvxApp.NameVersion,
                labelWidth, 0, true, true, "");
            txtInfo.Height = 50;

            var delabels = new LabelCheckbox(AppResources.TextLabel + Wj.SJ0.Q903(183158));
            delabels.OnNewValue += v => settings.LabelsDe = delabels.IsChecked;
            delabels.Value = settings.LabelsDe;

            var enlabels = new LabelCheckbox(AppResources.TextLabel + Wj.SJ0.Q903(183168));
            enlabels.OnNewValue += v => settings.LabelsEn = enlabels.IsChecked;
            enlabels.Value = settings.LabelsEn;

            List<string> landshapes = null;
            var shps = new LabelCheckbox(Wj.SJ0.Q903(183178) + AppResources.TextArea);
            shps.SetValue(false);
            // Ticking the box fetches the land polygon file list. If that returns null the box is
            // unticked again, so inputs never take a null list from here.
            shps.OnNewValue += async v =>
            {
                settings.UseLandPolygons = shps.IsChecked;
                if (shps.IsChecked)
                {
                    landshapes = await RenderThemeFactory.UpdateListImpl(false, start.ReportProgress);
                    if (landshapes == null) shps.SetValue(false);
                }
            };
            shps.Value = settings.UseLandPolygons;

            txtResults.Text = string.Join(Environment.NewLine, files);

            StackLayout layout = StandardLayouts.VerticalMargin(new object[]
            {
                new StackLayoutItem(txtName, HorizontalAlignment.Stretch, false),
                new StackLayoutItem(txtInfo, HorizontalAlignment.Stretch, false),
                StandardLayouts.CenterVertical(new object[] { tmPicker, tmButton.Button }),
                StandardLayouts.CenterVertical(new object[] { rtPicker, rtButton.Button }),
                StandardLayouts.CenterVertical(new object[] { shps, delabels, enlabels, 5 }),
                start,
                new StackLayoutItem(txtResults, HorizontalAlignment.Stretch, true),
            });

            FormEx dialog = new FormEx(AppResources.QmvNew, AppResources.QmvHint, layout,
                Wj.SJ0.Q903(183192), null, true, true)
            {
                Minimizable = true
            };
            dialog.ShowInTaskbar = true;
            dialog.Size = new Size(650, 400);

            // Runs as an async lambda: the click handler returns at once while the compile
            // continues.
            Action importaction = async () =>
            {
                try
                {
                    start.ReportProgress(Wj.SJ0.Q903(192490), LanraVia.eReportStatus.Started, 0);
                    start.Enabled = false;
                    // This appends the land polygon files to a copy of the list that holds the chosen
                    // extract files, so they are compiled as extra inputs.
                    List<string> inputs = new List<string>(files);
                    if (shps.IsChecked) inputs.AddRange(landshapes);
                    // The label language list always starts with one fixed entry; the two
                    // checkboxes add more after it.
                    List<string> labels = new List<string> { Wj.SJ0.Q903(23952) };
                    if (delabels.IsChecked) labels.Add(Wj.SJ0.Q903(192516));
                    if (enlabels.IsChecked) labels.Add(Wj.SJ0.Q903(192534));
                    QmvCompiler.Project Proj = new QmvCompiler.Project
                    {
                        Name = txtName.Text,
                    };
                    Proj.Info = txtInfo.Text;
                    Proj.Files = inputs.ToArray();
                    Proj.Renderthemes = new List<string> { rtPicker.SelectedItem };
                    Proj.Tagmapping = tmPicker.SelectedItem;
                    Proj.LabelLanguages = labels;
                    // Only the map database is produced here; the routing output is left to
                    // CreateQmr.
                    Proj.CompileQmv = true;
                    Proj.CompileQmr = false;
                    // Compile reports through the static ReportProgress, so its status lines land
                    // in txtResults. The folder of the tag-mapping file is passed as the third
                    // argument.
                    bool results = await Proj.Compile(ReportProgress, QvxApp.MapsRoot, Path.GetDirectoryName(tmPicker.SelectedItem));
                    start.ReportProgress("", LanraVia.eReportStatus.Finished, 0);
                    start.Enabled = true;
                    // Brings the dialog back up once the compile ends, whether or not it
                    // succeeded.
                    dialog.Show();
                    if (!results) return;

                    // On success the compiled map item gets its Url set to the database file
                    // before its detail dialog opens.
                    LanraVia.Db.MapItem map = Proj._map;
                    map.Url = Proj.DbFile;
                    QvxApp.XplorerManager.InfoDialogs.CreateDetail(new LanraVia.Db.MapEx(map, null), null, Wj.SJ0.Q903(192552), null, null, null);
                }
                catch (Exception ex)
                {
                    // Exceptions are formatted and shown through the button, then the button is
                    // re-enabled for a retry.
                    string msg = LanraVia.HelperX.CreateExeptionMessage(ex, true, null);
                    start.ReportProgress(msg, LanraVia.eReportStatus.Exception, 0);
                    start.Enabled = true;
                }
            };
            start.Click += (s, e) => importaction();
            // Closing the dialog resets the button to its waiting state.
            dialog.Closing += (s, e) => start.ReportProgress("", LanraVia.eReportStatus.Waiting, 0);
            // This size replaces the 650x400 set earlier, since both are set before Show.
            dialog.Size = new Size(450, 550);
            dialog.Show();
        }

        /// <summary>
        /// Routing counterpart of CreateQmv. It shows size, time and memory estimates that update
        /// as profile checkboxes change, then compiles all chosen files with the ticked profiles.
        /// </summary>
        public static async System.Threading.Tasks.Task CreateQmr()
        {
            // Declared before checkparameter so the lambda can capture them; they are only
            // assigned later.
            CheckBox chkDriving = null;
            CheckBox chkOverland = null;
            CheckBox chkBicycle = null;
            CheckBox chkWalking = null;
            CheckBox chkContract = null;
            CheckBox chkJoin = null;
            ButtonWithProgress qmrStart = null;
            TextBoxReadonly qmrResults = new TextBoxReadonly();
            List<string> files = OpenFileDialogEx.OpenMultipleFilesDialog(FileDialogPurpose.ImportPbf, AppResources.QmrSelectPbf, "", QvxApp.MainWindow);
            if (files == null) return;

            // Total input size in bytes, the base of every estimate below.
            long infilessize = files.Sum(f => new FileInfo(f).Length);

            // factor counts ticked profiles; contraction doubles memory and multiplies time by 8.
            // Example: 600,000,000 bytes, contraction on, two profiles: memory is 600e6*2*2/2 =
            // 1.2e9 bytes and time is 600e6*8*2/2/600000 = 8000 seconds.
            Action checkparameter = () =>
            {
                int memfactor = chkContract.Checked.Value ? 2 : 1;
                int timefactor = chkContract.Checked.Value ? 8 : 1;
                int factor = chkDriving.Checked.Value ? 1 : 0;
                factor += chkOverland.Checked.Value ? 1 : 0;
                factor += chkBicycle.Checked.Value ? 1 : 0;
                factor += chkWalking.Checked.Value ? 1 : 0;
                // With no profile ticked the start button is disabled.
                qmrStart.Enabled = factor != 0;
                long memory = (long)(infilessize * memfactor * factor / 2f);
                TimeSpan time = TimeSpan.FromSeconds(infilessize * timefactor * factor / 2f / 600000f);
                qmrResults.Text = String.Format(AppResources.QmrEstimations,
                    files.Count, Units.FormatSizeMem(infilessize), Units.ToStringDuration(time), Units.FormatSizeMem(memory));
            };

            Profile profile = new Profile(OptionFlags.Car | OptionFlags.Fastest);
            // Only entries 2, 3 and 4 of the split option text are used, as captions.
            string[] options = AppResources.NaviOptions.Split('|');

            chkDriving = new CheckBox
            {
                Text = options[2],
                Checked = profile.HasFlag(OptionFlags.Car),
            };
            chkOverland = new CheckBox
            {
                Text = options[2] + Wj.SJ0.Q903(182694),
                Checked = false,
                ToolTip = Wj.SJ0.Q903(182716),
            };
            chkBicycle = new CheckBox
            {
                Text = options[4],
                Checked = profile.HasFlag(OptionFlags.Bicycle),
            };
            chkWalking = new CheckBox
            {
                Text = options[3],
                Checked = profile.HasFlag(OptionFlags.Pedestrian),
            };
            chkContract = new CheckBox
            {
                Text = AppResources.QmrParameterContracted,
                Checked = true,
            };
            // Merging is offered only when more than one file was chosen.
            chkJoin = new CheckBox
            {
                Text = AppResources.QmrMergePbfs,
                Checked = false,
                Enabled = files.Count > 1,
            };
            // Contraction stays ticked and cannot be changed from this dialog.
            chkContract.Enabled = false;

            // Handlers are attached after the initial Checked values, so building the boxes does
            // not run checkparameter.
            chkDriving.CheckedChanged += (s, e) => checkparameter();
            chkOverland.CheckedChanged += (s, e) => checkparameter();
            chkBicycle.CheckedChanged += (s, e) => checkparameter();
            chkWalking.CheckedChanged += (s, e) => checkparameter();
            chkContract.CheckedChanged += (s, e) => checkparameter();

            qmrStart = new ButtonWithProgress(Wj.SJ0.Q903(12420), 0, false, true)
            {
                Padding = new Padding(0, 6),
            };
            // The first run must come after qmrStart exists, because checkparameter sets its
            // Enabled.
            checkparameter();

            TableLayout layout = new TableLayout
            {
                Padding = 6,
                Spacing = new Size(5, 5),
            };
            layout.Rows.Add(chkDriving);
            layout.Rows.Add(chkOverland);
            layout.Rows.Add(chkBicycle);
            layout.Rows.Add(chkWalking);
            layout.Rows.Add(chkContract);
            layout.Rows.Add(chkJoin);
            layout.Rows.Add(qmrStart);
            layout.Rows.Add(qmrResults.AsTableRow());

            FormEx dialog = new FormEx(AppResources.QmrNew, AppResources.QmrHint, layout, Wj.SJ0.Q903(182892), null, true, true);
            dialog.Minimizable = true;
            dialog.ShowInTaskbar = true;
            dialog.Size = new Size(650, 400);

            Action importaction = async () =>
            {
                try
                {
                    DateTime starttime = DateTime.Now;
                    qmrStart.Enabled = false;
                    string rtd = QvxApp.RoutingRoot;
                    // Argument order is driving, overland, walking, bicycle, which differs from
                    // the order of the checkboxes on screen.
                    string results = await QvxItinero.QmrTools.CompileQmrMulti(files, rtd, chkDriving.Checked.Value, chkOverland.Checked.Value, chkWalking.Checked.Value,
                        chkBicycle.Checked.Value, chkContract.Checked.Value, chkJoin.Checked.Value, qmrStart.ReportProgress);
                    // The results returned by the compile are added after the estimates already
                    // shown, not in place of them.
                    qmrResults.Text = String.Concat(qmrResults.Text, Wj.SJ0.Q903(1692), results);
                    // Refreshes the routing file list so newly compiled files are picked up.
                    RouterDbFactory.RefreshQmrList();
                    qmrStart.ReportProgress("", LanraVia.eReportStatus.Finished, 0);
                    qmrStart.Enabled = true;
                    TimeSpan ts = DateTime.Now - starttime;
                    // Elapsed time is measured from the start of this click, not from when the
                    // dialog opened.
                    qmrResults.Text = String.Concat(qmrResults.Text, String.Format(Wj.SJ0.Q903(192580), Units.ToStringDuration(ts)));
                    dialog.Show();
                }
                catch (Exception ex)
                {
                    string msg = LanraVia.HelperX.CreateExeptionMessage(ex, true, null);
                    qmrStart.ReportProgress(msg, LanraVia.eReportStatus.Exception, 0);
                    qmrStart.Enabled = true;
                }
            };
            qmrStart.Click += (s, e) => importaction();
            // As in CreateQmv, closing resets the progress button to waiting.
            dialog.Closing += (s, e) => qmrStart.ReportProgress("", LanraVia.eReportStatus.Waiting, 0);
            dialog.Size = new Size(450, 550);
            dialog.Show();
        }

        #endregion

        #region AsyncMethods

        #endregion
    }
}
