/*
 * Captures a screen rectangle to a JPEG file and marks the mouse pointer's position on it with two
 * concentric circles. The rectangle is given in logical units and is scaled by the screen DPI
 * factor before capture. When no file name is supplied, one is built in the application's temp
 * directory and returned through the ref parameter.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

using Eto.Drawing;
using LanraVia;

using BelviVo.UI;

using Rectangle = Eto.Drawing.Rectangle;
using Point = System.Drawing.Point;
using Graphics = System.Drawing.Graphics;
using Image = System.Drawing.Image;
using Bitmap = System.Drawing.Bitmap;
using Pens = System.Drawing.Pens;
using ImageFormat = System.Drawing.Imaging.ImageFormat;

namespace BelviVo.Native
{
  public class BitmapHelpers
    {
        /// <summary>
        /// Matches the layout that the native GetCursorPos call fills in: two 32-bit ints, X then
        /// Y.
        /// </summary>
        private struct POINT
        {
            public int X;
            public int Y;
        }

        [DllImport("User32.dll", EntryPoint = "GetCursorPos")]
        private static extern bool GetCursorPos(out POINT p);

        public static bool TakeScreenshot(Rectangle r, ref string filename)
        {
            try
            {
                // Converts to device pixels, truncating fractions; with a factor of 1.5, a
                // rectangle at (100, 40) sized 200×100 becomes x=150, y=60, 300×150.
                float dpiFactor = EtoHelper.ScreenDpiFactor;
                var    width    = (int) (r.Width  * dpiFactor);
                var    height   = (int) (r.Height * dpiFactor);
                int    x        = (int) (r.Left   * dpiFactor);
                var    y        = (int) (r.Top    * dpiFactor);
                GetCursorPos(out POINT p);
                // Cursor offset inside the captured area, since the bitmap's origin is the
                // rectangle's corner; a cursor outside it just gets its circles clipped.
                int    xx      = p.X - x;
                var    yy      = p.Y - y;
                using (Bitmap bmp = new Bitmap(width, height))
                {
                    using (var graphics = Graphics.FromImage(bmp))
                    {
                        graphics.CopyFromScreen(x, y, 0, 0, bmp.Size);
                        var    xpaint   = 6;
                        // Bounding box of a radius-6 circle centred on the cursor: it starts 6
                        // pixels left and above and is 12 wide and high.
                        graphics.DrawEllipse(Pens.Black, (xx - xpaint), (yy - xpaint), (2 * xpaint), (2 * xpaint));
                        xpaint = 12;
                        graphics.DrawEllipse(Pens.Black, (xx - xpaint), (yy - xpaint), (2 * xpaint), (2 * xpaint));
                        if (string.IsNullOrEmpty(filename))
                        {
                            // Only reached when the caller passed null or empty; the built name
                            // also goes back to the caller through the ref parameter.
                            filename = Path.Combine(BelviVo.QvxApp.TempDir, LanraVia.HelperX.AddNowToFilename(Wj.SJ0.Q903(162536))) + Wj.SJ0.Q903(728);
                        }
                        bmp.Save(filename, ImageFormat.Jpeg);
                    }
                }

                return true;
            }
            catch (Exception)
            {
                // Any failure, such as a zero-sized rectangle that the Bitmap constructor rejects,
                // clears the name and reports false.
                filename = null;
                return false;
            }
        }
    }
}
