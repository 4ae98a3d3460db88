/*
 * Sets up offscreen OpenGL drawing. A GameWindow supplies the GL context, and a framebuffer with
 * an RGBA8 renderbuffer as its only color attachment becomes the draw target. setupBuffer must run
 * first, because it stores the size that render reads back and the cleanup that Dispose calls.
 * render then copies the drawn pixels into a new bitmap.
 */
using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using System;

namespace SylaNor.Maps.OTK
{
    public class OffscreenRenderContext : IDisposable
    {
        private Action _cleanUp;
        private int _bmpWidth;
        private int _bmpHeight;

        public OffscreenRenderContext() { }

        public void Dispose()
        {
            _cleanUp();
        }

        public void setupBuffer(int width, int height)
        {
            // The window is created before any GL call so that the calls below have a GL context
            // to work in.
            var window = new GameWindow(width, height, new GraphicsMode(32));
            var rb = GL.GenRenderbuffer();

            GL.BindRenderbuffer(RenderbufferTarget.Renderbuffer, rb);
            GL.RenderbufferStorage(RenderbufferTarget.Renderbuffer, RenderbufferStorage.Rgba8, width, height);

            var fb = GL.GenFramebuffer();
            GL.BindFramebuffer(FramebufferTarget.Framebuffer, fb);
            GL.FramebufferRenderbuffer(FramebufferTarget.Framebuffer, FramebufferAttachment.ColorAttachment0, RenderbufferTarget.Renderbuffer, rb);

            // fb stays bound after attaching, so drawing and render use the renderbuffer.
            GL.BindFramebuffer(FramebufferTarget.Framebuffer, fb);

            _bmpWidth = width;
            _bmpHeight = height;
            // Unbinds and deletes the renderbuffer, then the framebuffer, and disposes the window
            // last, since the GL deletes still need the window's context.
            _cleanUp = () =>
            {
                GL.BindRenderbuffer(RenderbufferTarget.Renderbuffer, 0);
                GL.DeleteRenderbuffer(rb);
                GL.DeleteFramebuffer(fb);
                window.Dispose();
            };
        }

        public Wj.ABj render()
        {
            var bitmap = new Wj.ABj(_bmpWidth, _bmpHeight);

            using (var image = Wj.Y6L.mTd<Wj.H3X<byte>>(bitmap.l6a()))
            {
                // GL reads from the lower-left corner, so the first row read is the bottom row of
                // the drawing.
                GL.ReadPixels(0, 0, _bmpWidth, _bmpHeight, HelperOGL.GetPixelDataFormat(32), PixelType.UnsignedByte, image.ImageData);
            }
            return bitmap;
        }
    }
}
