/*
 * Shows a selection of photos in a panel, with a toolbar above the image area and a progress strip
 * below it. The panel keeps no view state of its own. Each toolbar button forwards its click to
 * the PhotoDrawable, which does the zooming, the menu and the photo loading. Photos can be given
 * at construction or later through SetPhotos.
 */
using System;
using Eto.Drawing;
using Eto.Forms;
using LanraVia.Db;
using LanraVia.Localization;
using BelviVo.UI;
using BelviVo.UI.Controls;
using BelviVo.UI.Icons;
using System.Threading.Tasks;

namespace QvxPhotos
{
    public class PhotoViewerControl : Panel
    {
        internal PhotoDrawable _drawable;
        Label _status;
        WrappingGroupedButtonToolbar _toolbar;

        /// <summary>
        /// Chains to the layout constructor first, so _drawable exists before the selection is
        /// handed to it.
        /// </summary>
        public PhotoViewerControl(Selection photos) : this()
        {
            SetPhotos(photos);
        }

        public PhotoViewerControl(Eto.Forms.Control toolbarcontrol= null)
        {
            // The same progress control is given to the drawable and placed in the layout, so the
            // drawable's progress shows in the strip under the image.
            var control = new ReportProgressControl(false, false, false);
            _drawable = new PhotoDrawable(control);
            _status = new Label { Text = "...", BackgroundColor = Colors.Yellow };

            // Must run before Content is built, because the layout reads _toolbar and would get
            // null otherwise.
            InitToolbar();

            // Only the drawable item is set to expand, so it takes the spare height while the
            // toolbar and progress strip keep their own size.
            this.Content = StandardLayouts.VerticalMargin(
                0, new Padding(0),
                new StackLayoutItem(_toolbar, HorizontalAlignment.Stretch),
                new StackLayoutItem(_drawable, HorizontalAlignment.Stretch, true),
                new StackLayoutItem(control, HorizontalAlignment.Stretch));
        }

        public async Task SetPhotos(Selection photos)
        {
            await _drawable.SetPhotos(photos);
        }

        void InitToolbar()
        {
            var btnZoom = new StatusButtonEx(BtnZoom100_Click)
            {
                ToolTip = AppResources.ZoomOriginal + "-" + Shortcuts.GetKeyString(Shortcuts.ZoomToFitPhotos),
                Image = IconFactory.GetToolbarDynamicIcon("range.png", 0, 2),
                ToolbarGroup = "Application",
            };

            var share = new StatusButtonEx(BtnFit_Click)
            {
                ToolTip = AppResources.ZoomMap + "-" + Shortcuts.GetKeyString(Shortcuts.Zoom100Photos),
                Image = IconFactory.GetToolbarDynamicIcon("share_g.png", 0, 2),
                ToolbarGroup = "Application",
            };

            var btnMore = new StatusButtonEx( btnMore_Click)
            {
                ToolTip = AppResources.More,
                Image = IconFactory.GetToolbarDynamicIcon("settings_alt9.png", 0, 2),
                ToolbarGroup = "Application",
            };
            var btnSavePhoto = new WrappingGroupedButtonToolbar(0.85f, btnZoom.Button, share.Button, null, btnMore.Button);
            _toolbar = btnSavePhoto;
        }

        /// <summary>
        /// The clicked button is passed on as the sender.
        /// </summary>
        void btnMore_Click(object s, EventArgs e) => _drawable.ShowMoreOptionsMenu(s);

        void BtnZoom100_Click(object s, EventArgs e) => _drawable.Zoom100();

        void BtnFit_Click(object s, EventArgs e) => _drawable.ZoomAll();
    }
}
