// Renderer stand-in for GLControl of the OpenTK.GLControl package, the WinForms control that hosts
// an OpenGL context: that package is not served, so the control gets no context and rendering
// into it reports as not supported.
using System;
using System.Windows.Forms;
using OpenTK.Graphics;

namespace OpenTK
{
    public class GLControl : UserControl
    {
        public IGraphicsContext Context { get; }

        public bool VSync { get; set; }

        public void MakeCurrent()
        {
            throw new PlatformNotSupportedException("No OpenGL control is available.");
        }

        public void SwapBuffers()
        {
            throw new PlatformNotSupportedException("No OpenGL control is available.");
        }
    }
}
