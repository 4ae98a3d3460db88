/*
 * Shows one photo, or a blank placeholder when several are selected, as a zoomable and pannable
 * image, and reports the file name, pixel position and zoom to a progress/status control.
 * SetPhotos loads the bitmap and fits it with ZoomAll. Keyboard, wheel and drag input go through
 * Zoom or Scroll, which adjust the visible source rectangle in Draw; OnPaint then copies that
 * region of the image onto the whole control. The shared fields _zoom, _zoomPrev and _sourceRect
 * carry the view state between these calls.
 */
using Eto.Drawing;
using Eto.Forms;
using LanraVia;
using LanraVia.Db;
using LanraVia.Localization;
using BelviVo;
using BelviVo.Export;
using BelviVo.UI;
using BelviVo.UI.Icons;
using BelviVo.UI.Xplorer;
using System;
using System.Threading.Tasks;

namespace QvxPhotos
{
    public partial class PhotoDrawable : Drawable
    {
        public delegate void MoveOverEventHandler(float Px, float Py);

        public delegate void ZoomChangedEventHandler(float CurZoom);

        /// <summary>
        /// Bitmap being shown; while it is null, painting only reports a busy status and Draw does
        /// nothing.
        /// </summary>
        private Image _image;

        private PhotoEx _photo;

        private Selection _photos;

        /// <summary>
        /// Size of the shown image in pixels; FactorZoomAll divides by it, so it must be set before
        /// any fit or clamp.
        /// </summary>
        private SizeF _imagesBoundingBox;

        internal CheckButtonEx _chkFullresolution;

        private ReportProgressControl _progress;

        /// <summary>
        /// Last pointer position during a primary-button drag, used as the anchor for the next move
        /// delta.
        /// </summary>
        private PointF _p;

        /// <summary>
        /// Region of the image, in image pixels, that is visible; its location can be negative when
        /// the image is centred with margins.
        /// </summary>
        private RectangleF _sourceRect;

        private RectangleF _destRect;

        private PointF _mousePos;

        private float _zoom;

        /// <summary>
        /// Zoom before the latest change; Draw compares it with _zoom to shift the view about the
        /// zoom centre.
        /// </summary>
        private float _zoomPrev;

        private float _zoomStepFactor;

        private float _scrollDelta;

        private bool _needInit;

        public event MoveOverEventHandler MoveOver;

        public event ZoomChangedEventHandler ZoomChanged;

        /// <summary>
        /// The image is cleared first, so paints during the await show the busy status instead of
        /// the previous photo.
        /// </summary>
        public async Task SetPhotos(Selection photos)
        {
            _image = null;
            _photos = photos;
            // A selection of zero or one item loads the real photo; if the first item is not a
            // PhotoEx, nothing is loaded and _image stays null.
            if (_photos.Count <= 1)
            {
                _photo = photos.MarkExFirstItem as PhotoEx;
                if (_photo != null)
                {
                    Tuple<Bitmap, string> result = await HelperPhotos.LoadImage(_photo.Mark as Photo, QvxApp.Settings.PhotoSettings.LoadFullImage, _progress);
                    _image = result.Item1;
                }
            }
            else
            {
                _photo = null;
                // Several photos share one 100x100 transparent placeholder, so the view still has
                // a size to fit, zoom and report.
                _image = new Bitmap(100, 100, PixelFormat.Format24bppRgb);
                using (Graphics graphics = new Graphics((Bitmap)_image))
                {
                    graphics.Clear(new SolidBrush(Colors.Transparent));
                }
            }
            if (_image != null)
            {
                _imagesBoundingBox = _image.Size;
                // The flag makes the next OnSizeChanged fit the image again, for the case where
                // the control is resized after loading.
                _needInit = true;
                ZoomAll();
            }
        }

        internal async Task ChangeFullPhotoSettings(bool fullphoto)
        {
            // Does nothing with several photos, because _photo is null then; otherwise the setting
            // is saved and the single photo is reloaded.
            if (_photo != null)
            {
                QvxApp.Settings.PhotoSettings.LoadFullImage = fullphoto;
                Selection selection = new Selection();
                selection.Add(_photo);
                await SetPhotos(selection);
            }
        }

        internal async Task RefreshPhotos()
        {
            _progress.ReportProgress("", eReportStatus.Loading);
            // Refreshes each item in turn, then sends one change notification for the whole
            // selection with the GPS metadata flag.
            foreach (IMarkEx item in _photos)
            {
                await HelperPhotos.RefreshPhoto(item as PhotoEx);
            }
            await QvxApp.CommandManager.UpdateAfterChange(_photos, null, WhatsChanging.PhotoGpsMetadata);
            _progress.ReportProgress("", eReportStatus.Ready);
        }

        internal void ShowMoreOptionsMenu(object sender)
        {
            ContextMenuEx menu = new ContextMenuEx();
            Action openwithaction = delegate
            {
                new OpenWithDialog((_photo.Mark as Photo).PathFile).ShowDialog(this);
            };
            PopupMenuCommandEx menuOpenWith = new PopupMenuCommandEx(delegate
            {
                openwithaction();
            })
            {
                Text = AppResources.OpenWith + "...",
                Enabled = _photos.Count == 1
            };
            menu.Items.Add(menuOpenWith);
            Action showondiscaction = delegate
            {
                QvxApp.CommandManager.ShowOnDisc((_photos.MarkFirstItem as Photo).PathFile);
            };
            PopupMenuCommandEx menuShowOnDisc = new PopupMenuCommandEx(delegate
            {
                showondiscaction();
            })
            {
                Text = AppResources.TextShowOnDisc
            };
            menu.Items.Add(menuShowOnDisc);
            PopupMenuCommandEx menuExport = new PopupMenuCommandEx(async delegate
            {
                await Export.Qql(_photos, null);
            })
            {
                Text = AppResources.Export + "..."
            };
            menu.Items.Add(menuExport);
            menu.Items.Add(new SeparatorMenuItem());

            PopupMenuCheckCommand menuFullRes = new PopupMenuCheckCommand(async delegate (object s, EventArgs e)
            {
                // The check state is written to the setting before the reload, so SetPhotos loads
                // the full or reduced image to match.
                QvxApp.Settings.PhotoSettings.LoadFullImage = (s as CheckCommand).Checked;
                await ChangeFullPhotoSettings(QvxApp.Settings.PhotoSettings.LoadFullImage);
            })
            {
                Text = AppResources.PhotoLoadOriginal,
                Checked = QvxApp.Settings.PhotoSettings.LoadFullImage
            };
            menu.Items.Add(menuFullRes);

            PopupMenuCommandEx menuRefresh = new PopupMenuCommandEx(async delegate
            {
                await RefreshPhotos();
            })
            {
                Text = AppResources.TextRefresh,
                Image = IconFactory.GetToolbarIcon("refresh")
            };
            menu.Items.Add(menuRefresh);
            menu.Items.Add(new SeparatorMenuItem());

            PopupMenuCommandEx menuSetGpsCoordinates = new PopupMenuCommandEx(async delegate
            {
                await AssignCoordinates.ShowDialog(_photos);
            })
            {
                Text = AppResources.PhotoAssign2
            };
            menu.Items.Add(menuSetGpsCoordinates);
            menu.Show();
        }

        public void Zoom(float newfactor, float zoom_center_x = 0f, float zoom_center_y = 0f, float scroll_offset_x = 0f, float scroll_offset_y = 0f)
        {
            _zoomPrev = _zoom;
            _zoom = newfactor;
            // The zoom is kept between the fit-all factor and 4x, so the image can never be shown
            // smaller than it is when fully fitted.
            HelperX.Clip(ref _zoom, FactorZoomAll, 4f);
            Draw(zoom_center_x, zoom_center_y, scroll_offset_x, scroll_offset_y);
        }

        public void ZoomAll()
        {
            _sourceRect.Location = PointF.Empty;
            float factor = FactorZoomAll;
            if (factor == 0f)
            {
                return;
            }
            // Centres the image: the spare client space is halved and divided by the factor to get
            // image units. With an 800x600 client and a 400x200 image, the factor is 2 and the
            // offset is (0, 50), so the view starts 50 image pixels above the image.
            SizeF offset = ((SizeF)ClientSize - _imagesBoundingBox * factor) / 2f / factor;
            Zoom(factor, 0f, 0f, -offset.Width, -offset.Height);
        }

        public void Zoom100()
        {
            Zoom(1f, ClientSize.Width / 2, ClientSize.Height / 2);
        }

        public void Scroll(float dx, float dy)
        {
            // Screen pixels are divided by the zoom to get image pixels; dragging 100 px at zoom 2
            // moves the view 50 image pixels.
            _sourceRect.X += dx / _zoom;
            _sourceRect.Y += dy / _zoom;
            Draw();
        }

        private PointF ToImageCoordinates(PointF mouse)
        {
            // Converts a control point to an image pixel: divide by the zoom, then add the visible
            // region's origin.
            return mouse / _zoom + _sourceRect.Location;
        }

        private string FindPhotoInfo(PointF mouse)
        {
            if (_image == null)
            {
                return "";
            }
            Point position = (Point)ToImageCoordinates(mouse);
            Size size = _image.Size;
            // Inside the image, the tip includes the pixel under the pointer; outside it, only the
            // name and size are shown.
            if (size.Contains(position))
            {
                return string.Format(AppResources.MarkTip, _photo?.Mark.Name, _image.Size, position);
            }
            return string.Format(AppResources.ImageSizeZoom, _photo?.Mark.Name, _image.Size);
        }

        /// <summary>
        /// The zoom that fits the whole image into the control is the smaller of the width and
        /// height ratios.
        /// </summary>
        private float FactorZoomAll => (float)Math.Min((float)(double)base.Width / _imagesBoundingBox.Width, (float)(double)base.Height / _imagesBoundingBox.Height);

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            Keys key = e.Key;
            // Plus or 2 zooms in, minus or 3 zooms out, 1 sets 100%, 4 fits all; all of them zoom
            // about the control's centre.
            if (key == Keys.Add || key == Keys.D2)
            {
                float zoom = _zoom * _zoomStepFactor;
                Zoom(zoom, base.Width / 2f, base.Height / 2f);
            }
            else if (key == Keys.Subtract || key == Keys.D3)
            {
                float zoom = _zoom / _zoomStepFactor;
                Zoom(zoom, base.Width / 2f, base.Height / 2f);
            }
            else if (key == Keys.D1)
            {
                Zoom(1f, base.Width / 2f, base.Height / 2f);
            }
            else if (key == Keys.F)
            {
                // Toggling the check box is left to that control's own handling, which reloads the
                // photo.
                _chkFullresolution.Checked = !_chkFullresolution.Checked;
            }
            else if (key == Keys.D4)
            {
                ZoomAll();
            }
            else if (key == Keys.Right)
            {
                // Right and Left move the selection in the active list by one row.
                QvxApp.XplorerManager.Active.ListControl.MoveSelectedRow(1);
            }
            else if (key == Keys.Left)
            {
                QvxApp.XplorerManager.Active.ListControl.MoveSelectedRow(-1);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Buttons != MouseButtons.Primary)
            {
                return;
            }
            _p.X = e.Location.X;
            _p.Y = e.Location.Y;
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.Cursor = Cursors.Arrow;
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            if (_needInit)
            {
                _needInit = false;
                ZoomAll();
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            _mousePos = e.Location;
            UpdadeStatus();
            if (e.Buttons != MouseButtons.Primary)
            {
                return;
            }
            base.Cursor = Cursors.Move;
            // The delta is the previous minus the current position, so the view moves opposite to
            // the pointer and the image follows the drag.
            float dx = _p.X - e.Location.X;
            float dy = _p.Y - e.Location.Y;
            Scroll(dx, dy);
            _p.X = e.Location.X;
            _p.Y = e.Location.Y;
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            e.Handled = true;
            // A positive wheel delta zooms in by the step factor, any other delta zooms out; the
            // point under the pointer is the zoom centre.
            float zoom = (e.Delta.Height > 0f) ? (_zoom * _zoomStepFactor) : (_zoom / _zoomStepFactor);
            Zoom(zoom, e.Location.X, e.Location.Y);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (_image == null)
            {
                _progress.ReportProgress("", eReportStatus.Active);
                return;
            }
            e.Graphics.DrawImage(_image, _sourceRect, _destRect);
            UpdadeStatus();
        }

        private void Draw(float zoom_center_x = 0f, float zoom_center_y = 0f, float scroll_offset_x = 0f, float scroll_offset_y = 0f)
        {
            if (_image == null)
            {
                return;
            }
            // Keeps the image point under the zoom centre fixed: the change is (H/prev - H/zoom) *
            // cy / H, i.e. cy/prev - cy/zoom. Going from zoom 1 to zoom 2 with cx = 400 on an
            // 800-wide control gives deltaX = 200. A zero centre gives a division by infinity and
            // no shift.
            double deltaY = ((double)base.Height / (double)_zoomPrev - base.Height / _zoom) / (base.Height / zoom_center_y);
            float deltaX = (Width / _zoomPrev - (float)Width / _zoom) / ((float)Width / zoom_center_x);
            _sourceRect.Width = (float)Width / _zoom;
            _sourceRect.Height = (float)base.Height / _zoom;
            // _zoomPrev is updated after both deltas are taken, so a later Scroll-only Draw adds
            // no zoom shift.
            _zoomPrev = _zoom;
            _sourceRect.X += deltaX + scroll_offset_x;
            _sourceRect.Y += (float)deltaY + scroll_offset_y;
            // The destination always fills the whole control; only the source region changes with
            // zoom and scroll.
            _destRect.Width = Width;
            _destRect.Height = base.Height;
            _destRect.X = 0f;
            _destRect.Y = 0f;
            Invalidate();
        }

        private void UpdadeStatus()
        {
            string photoInfo = FindPhotoInfo(_mousePos);
            string text = string.Format(AppResources.TextZoomX100, photoInfo, _zoom);
            // Called on every mouse move and paint, so the status always shows the current pointer
            // pixel and zoom.
            _progress.ReportProgress(text, eReportStatus.Active);
        }
    }
}
