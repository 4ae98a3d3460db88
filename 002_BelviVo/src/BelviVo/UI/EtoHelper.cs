using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Eto.Drawing;
using Eto.Forms;
using LanraVia.Db;
using BelviVo.UI.Controls;

namespace BelviVo.UI
{
    /// <summary>
    /// Helpers around Eto: screen and DPI, images, tree items and window positions.
    /// </summary>
    public static class EtoHelper
    {
        static readonly HttpClient s_http = new HttpClient();

        public static Screen MainScreen => Screen.PrimaryScreen;

        /// <summary>
        /// Pixels per logical unit of the main screen (1 at 96 dpi).
        /// </summary>
        public static float ScreenDpiFactor => MainScreen?.LogicalPixelSize ?? 1f;

        /// <summary>
        /// The physical dots per inch of the main screen.
        /// </summary>
        public static float RealDPI => MainScreen?.RealDPI ?? 96f;

        /// <summary>
        /// Size of an image button: the toolbar image size plus a small border.
        /// </summary>
        public static Size ButtomImageSize
        {
            get
            {
                int size = (int)(QvxApp.Settings.MainWindowLayout.ToolbarButtonImageSize * ScreenDpiFactor + 4);
                return new Size(size, size);
            }
        }

        public static bool IsDoubleValid(double value)
        {
            return !double.IsNaN(value) && !double.IsInfinity(value);
        }

        /// <summary>
        /// An invalid value becomes 0.5, the middle of a splitter.
        /// </summary>
        public static double MakeDoubleValid(double value)
        {
            return IsDoubleValid(value) ? value : 0.5;
        }

        /// <summary>
        /// A valid value that is not zero; a collapsed splitter reports zero.
        /// </summary>
        public static bool IsNotZero(double value)
        {
            return IsDoubleValid(value) && Math.Abs(value) > 1e-9;
        }

        #region images

        /// <summary>
        /// Decodes an encoded image; with size above zero the longer side is scaled to size. Null
        /// when there are no data or they cannot be read.
        /// </summary>
        public static Bitmap LoadBitmap(byte[] data, string source, float size)
        {
            if (data == null || data.Length == 0)
                return null;
            try
            {
                var bitmap = new Bitmap(data);
                if (size <= 0 || (bitmap.Width <= size && bitmap.Height <= size))
                    return bitmap;
                float scale = (float)size / Math.Max(bitmap.Width, bitmap.Height);
                using (bitmap)
                {
                    return ScaleBitmap(bitmap, scale);
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static Bitmap ScaleBitmap(Bitmap bitmap, float scale)
        {
            int width = Math.Max(1, (int)Math.Round(bitmap.Width * scale));
            int height = Math.Max(1, (int)Math.Round(bitmap.Height * scale));
            return new Bitmap(bitmap, width, height, ImageInterpolation.High);
        }

        /// <summary>
        /// Draws overlay centred on a copy of background.
        /// </summary>
        public static Bitmap CombineBitmaps(Bitmap background, Bitmap overlay)
        {
            var result = new Bitmap(background.Width, background.Height, PixelFormat.Format32bppRgba);
            using (var g = new Graphics(result))
            {
                g.DrawImage(background, 0, 0);
                if (overlay != null)
                    g.DrawImage(overlay, (background.Width - overlay.Width) / 2, (background.Height - overlay.Height) / 2);
            }
            return result;
        }

        /// <summary>
        /// The image with every visible pixel multiplied by the colour; transparency is kept.
        /// </summary>
        public static Image TintImage(Image image, Color color)
        {
            if (image == null)
                return null;
            var result = new Bitmap(image.Width, image.Height, PixelFormat.Format32bppRgba);
            using (var g = new Graphics(result))
            {
                g.DrawImage(image, 0, 0);
            }
            using (var data = result.Lock())
            {
                for (int y = 0; y < result.Height; y++)
                {
                    for (int x = 0; x < result.Width; x++)
                    {
                        var c = data.GetPixel(x, y);
                        data.SetPixel(x, y, new Color(c.R * color.R, c.G * color.G, c.B * color.B, c.A));
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// The image of a style that has no symbol image: a disc of the first colour, edged with
        /// the second when one is set.
        /// </summary>
        public static Bitmap RenderStyle(IMarkStyle style, float size)
        {
            int pixels = Math.Max(1, (int)Math.Ceiling(size));
            var result = new Bitmap(pixels, pixels, PixelFormat.Format32bppRgba);
            using (var g = new Graphics(result))
            {
                g.AntiAlias = true;
                var rect = new RectangleF(0.5f, 0.5f, pixels - 1, pixels - 1);
                g.FillEllipse(Color.FromArgb(style.Color1), rect);
                if (style.Color2 != 0)
                    g.DrawEllipse(new Pen(Color.FromArgb(style.Color2), Math.Max(1f, pixels / 8f)), rect);
            }
            return result;
        }

        /// <summary>
        /// The style image of the mark, at the standard list size; null for a mark without style.
        /// </summary>
        public static Image GetImage(IMarkEx markex)
        {
            return QvxApp.StyleFactory.GetBitmap(markex?.Mark as IMarkStyle, 16f, "");
        }

        public static byte[] j44(Bitmap bitmap, ImageFormat format)
        {
            return bitmap?.ToByteArray(format);
        }

        /// <summary>
        /// Loads an image from a file or a web address in the background; null when it cannot be
        /// had.
        /// </summary>
        public static async Task<Image> N4n(string location)
        {
            try
            {
                byte[] data;
                if (File.Exists(location))
                    data = await File.ReadAllBytesAsync(location);
                else if (Uri.TryCreate(location, UriKind.Absolute, out Uri uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
                    data = await s_http.GetByteArrayAsync(uri);
                else
                    return null;
                return await Application.Instance.InvokeAsync(() => (Image)LoadBitmap(data, location, 0));
            }
            catch (Exception)
            {
                return null;
            }
        }

        #endregion

        #region controls

        /// <summary>
        /// Runs the action on the control and hands the control on, so settings chain after an
        /// initializer.
        /// </summary>
        public static T Apply<T>(this T control, Action<T> action) where T : Control
        {
            action(control);
            return control;
        }

        #endregion

        #region trees

        /// <summary>
        /// Redraws the item, with its children when reloadChildren is set.
        /// </summary>
        public static void RefreshItem(TreeGridView tree, ITreeGridItem item, bool reloadChildren)
        {
            if (tree == null || item == null)
                return;
            tree.ReloadItem(item, reloadChildren);
        }

        /// <summary>
        /// Expands or collapses the item without selecting it or moving the focus.
        /// </summary>
        public static void ExpandNoFocus(TreeGridView tree, TreeGridItem item, bool expand)
        {
            if (tree == null || item == null)
                return;
            item.Expanded = expand;
            tree.ReloadItem(item, true);
        }

        /// <summary>
        /// Selects the item; with focus the tree also takes the keyboard focus.
        /// </summary>
        public static void SelectTreeItem(TreeGridView tree, ITreeGridItem item, bool focus)
        {
            if (tree == null)
                return;
            tree.SelectedItem = item;
            if (focus)
                tree.Focus();
        }

        #endregion

        #region windows

        /// <summary>
        /// Moves and sizes the window, keeping it inside the working area of a screen it touches.
        /// </summary>
        public static void V4w(Window window, int left, int top, int width, int height)
        {
            var bounds = new RectangleF(left, top, Math.Max(width, 200), Math.Max(height, 150));
            var screen = Screen.FromRectangle(bounds) ?? MainScreen;
            if (screen != null)
            {
                var area = screen.WorkingArea;
                bounds.Width = Math.Min(bounds.Width, area.Width);
                bounds.Height = Math.Min(bounds.Height, area.Height);
                bounds.X = Math.Max(area.Left, Math.Min(bounds.X, area.Right - bounds.Width));
                bounds.Y = Math.Max(area.Top, Math.Min(bounds.Y, area.Bottom - bounds.Height));
            }
            window.Location = Point.Round(bounds.Location);
            window.Size = Size.Round(bounds.Size);
        }

        /// <summary>
        /// Centres the dialog over its owner.
        /// </summary>
        public static void SizeRestore(Window dialog, Window owner)
        {
            if (owner == null)
                return;
            dialog.Location = new Point(owner.Location.X + (owner.Width - dialog.Width) / 2, owner.Location.Y + (owner.Height - dialog.Height) / 2);
        }

        public static void SaveWindowBounds(FormEx form)
        {
            SaveBounds(form, true);
        }

        public static void RestoreWindowBounds(FormEx form)
        {
            RestoreBounds(form, true);
        }

        public static void SaveWindowPos(DialogEx dialog)
        {
            SaveBounds(dialog, dialog.Resizable);
        }

        public static void RestoreWindowPos(DialogEx dialog)
        {
            RestoreBounds(dialog, dialog.Resizable);
        }

        /// <summary>
        /// Windows are stored under their type and title, as left, top, width, height.
        /// </summary>
        static string WindowKey(Window window)
        {
            return window.GetType().Name + "|" + window.Title;
        }

        static void SaveBounds(Window window, bool withSize)
        {
            var positions = QvxApp.Settings.Dialogs.PositionOnScreen;
            positions[WindowKey(window)] = withSize
                ? new[] { window.Location.X, window.Location.Y, window.Width, window.Height }
                : new[] { window.Location.X, window.Location.Y };
        }

        static void RestoreBounds(Window window, bool withSize)
        {
            if (!QvxApp.Settings.Dialogs.PositionOnScreen.TryGetValue(WindowKey(window), out int[] bounds) || bounds.Length < 2)
                return;
            bool sized = withSize && bounds.Length >= 4;
            V4w(window, bounds[0], bounds[1], sized ? bounds[2] : window.Width, sized ? bounds[3] : window.Height);
        }

        #endregion
    }
}
