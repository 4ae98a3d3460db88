/*
 * Shows the first photo of a list in a drawable that can be zoomed and panned with the keyboard,
 * the mouse wheel and dragging with the primary button. The input handlers only change the zoom,
 * the scroll offset, the last mouse position and the zoom center, then request a repaint. OnPaint
 * turns that shared state into the image's top-left corner. It stores that corner for mapping the
 * mouse back into image pixels, then raises DrawableStatusChanged with a hit label and debug
 * values.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Eto.Drawing;
using Eto.Forms;
using LanraVia.Db;

namespace QvxPhotos
{
    public class PhotoDrawable_ok_no_wheelscroll : Drawable
    {
        Photo _photo;
        Image _image;
        SizeF _imagesBoundingBox;
        public delegate void DrawableStatusChangedDelegate(string status);
        /// <summary>
        /// Set-only: only the first photo is loaded, and an empty list makes First throw. The zoom
        /// is reset after the new image's size is stored.
        /// </summary>
        public List<Photo> Photos
        {
            set
            {
                _photo = value.First();
                _image = new Bitmap(_photo.PathFile);
                _imagesBoundingBox = _image.Size;
                ResetZoom();
            }
        }
        public event DrawableStatusChangedDelegate DrawableStatusChanged;
        float _zoomChangeFactor = 2f;
        float _deltaScroll = 10f;
        float _zoom = 1f;
        float _oldzoom = 1f;
        /// <summary>
        /// Last mouse location in control coordinates; PointF.Empty stands for no position yet,
        /// which stops a drag from jumping on the first move.
        /// </summary>
        PointF _mousePos;
        PointF _scroll;
        PointF _zoomCenter;
        // top left corner of the drawn image
        PointF _sourceLeftTop;

        public PhotoDrawable_ok_no_wheelscroll()
        {
            CanFocus = true;
        }
        public float Zoom
        {
            get { return _zoom; }
            set
            {
                _oldzoom = _zoom;
                _zoom = value;
                // The new value is passed to Clip with bounds 0.1 and 4 before the repaint is
                // requested.
                LanraVia.HelperX.Clip(ref _zoom, 0.1f, 4f);
                Invalidate();
            }
        }
        public PointF Scroll
        {
            get { return _scroll; }
            set
            {
                _scroll = value;
                Invalidate();
            }
        }
        public float ScrollX
        {
            get { return _scroll.X; }
            set { _scroll.X = value; Invalidate(); }
        }
        public float ScrollY
        {
            get { return _scroll.Y; }
            set { _scroll.Y = value; Invalidate(); }
        }
        /// <summary>
        /// Fit factor is the smaller of the width and height ratios: an 800x600 control and a
        /// 1600x800 image give 0.5 and 0.75, so 0.5. A zero or NaN result falls back to 1.
        /// </summary>
        public void ZoomAll()
        {
            // reset
            _scroll = PointF.Empty;
            _mousePos = PointF.Empty;
            _zoomCenter = PointF.Empty;
            // calculate new zoom
            Rectangle bounds = Bounds;
            var zoomxx = bounds.Width / _imagesBoundingBox.Width;
            var zoomyy = bounds.Height / _imagesBoundingBox.Height;
            _oldzoom = _zoom;
            _zoom = Math.Min(zoomxx, zoomyy);
            if (!(_zoom > 0))
                _zoom = 1f;
            Invalidate();
        }
        /// <summary>
        /// ZoomAll's fit factor is immediately replaced by 1, so the lasting effect is clearing the
        /// scroll, mouse position and zoom center.
        /// </summary>
        public void ResetZoom() { ZoomAll(); Zoom = 1f; }

        PointF ToImageCoordinates(PointF mouse)
        {
            // Inverts the paint mapping using the corner from the last paint: corner (100,50),
            // zoom 2 and mouse (300,250) give image pixel (100,100).
            return (mouse - _sourceLeftTop) / Zoom;
        }
        string FindPhotoInfo(PointF mouse)
        {
            //Prepare mouseposition inside the image
            var mouseInImage = (Point)ToImageCoordinates(mouse);
            var imageSize = _image.Size;
            if (imageSize.Contains(mouseInImage))
                return string.Format(strings.PhotoIsAt, _photo.Name, _image.Size, mouseInImage);
            return strings.PictureIsNotHit;
        }
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
        }
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Every key is marked handled, including keys with no case below.
            e.Handled = true;
            var key = e.Key;
            switch (key)
            {
                // Scroll is in unscaled units and OnPaint multiplies it by the zoom, so a 10-unit
                // step moves the image 20 pixels at zoom 2.
                case Keys.Down: ScrollY -= _deltaScroll; break;
                case Keys.Up: ScrollY += _deltaScroll; break;
                case Keys.Left: ScrollX += _deltaScroll; break;
                case Keys.Right: ScrollX -= _deltaScroll; break;
                case Keys.Add: Zoom *= _zoomChangeFactor; break;
                case Keys.Subtract: Zoom /= _zoomChangeFactor; break;
                case Keys.D1: Zoom *= _zoomChangeFactor; break;
                case Keys.D2: Zoom /= _zoomChangeFactor; break;
                case Keys.D3: ZoomAll(); break;
                case Keys.D0: Zoom = 1f; break;
                case Keys.Escape: ResetZoom(); break;
            }
        }
        protected override void OnMouseMove(MouseEventArgs e)
        {
            e.Handled = true;
            if (e.Buttons == MouseButtons.Primary && _mousePos != PointF.Empty)
            {
                var delta = (e.Location - _mousePos);
                // Dividing by the zoom cancels the multiplication in OnPaint, so the image moves
                // exactly as far as the cursor.
                _scroll = _scroll + (delta / Zoom);
            }
            _mousePos = e.Location;
            // Repaints on every move, even without dragging, so the status text follows the
            // cursor.
            Invalidate();
        }
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            e.Handled = true;
            _zoomCenter = e.Location;
            var delta = e.Delta;
            if (delta.Height > 0) Zoom *= _zoomChangeFactor; else Zoom /= _zoomChangeFactor;
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            if (_image == null) return;
            var center = new PointF(ClientSize / 2);
            // An empty zoom center falls back to the client center on the first paint and after
            // ZoomAll.
            if (_zoomCenter == PointF.Empty)
                _zoomCenter = center;
            // relative position of the zoom center inside the client area
            var diff = _zoomCenter / ClientSize;
            var scroll = Scroll * Zoom;
            // calculate the size of the scaled image
            var scaledImageSize = _imagesBoundingBox * Zoom;
            // calculate the new position of the image
            _sourceLeftTop = new PointF(ClientSize - scaledImageSize);
            // The free space is split by that ratio: a 400x300 image at zoom 1 with ratio
            // (0.5,0.5) lands at (200,150), centered.
            _sourceLeftTop = _sourceLeftTop * diff;
            _sourceLeftTop = _sourceLeftTop + scroll;
            // create a rectangle with the above size at the sourceLeftup position
            var dest = new RectangleF(_sourceLeftTop, scaledImageSize);
            e.Graphics.DrawImage(_image, dest);
            //draw some guide lines
            e.Graphics.DrawLine(Colors.Gray, 0, _zoomCenter.Y, ClientSize.Width, _zoomCenter.Y);
            e.Graphics.DrawLine(Colors.Gray, _zoomCenter.X, 0, _zoomCenter.X, ClientSize.Height);
            string status = $"{strings.SlideShow_Zoom}: {Zoom}, zc:{(Point)_zoomCenter}, scroll:{(Point)Scroll} mouse:{(Point)_mousePos}, dx:{diff.X}, srleft:{(Point)_sourceLeftTop}";
            string label = FindPhotoInfo(_mousePos);
            // Raised on every paint, combining the hit label with the zoom and position values.
            DrawableStatusChanged?.Invoke(label + "; " + status);
        }
    }
}
