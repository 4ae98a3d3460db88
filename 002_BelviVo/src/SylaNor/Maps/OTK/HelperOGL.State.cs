using System.Diagnostics;
using OpenTK;
using OpenTK.Graphics.OpenGL;

namespace SylaNor.Maps.OTK
{
    public static partial class HelperOGL
    {
        /// <summary>
        /// Takes the pending GL error; one is written to the debug output.
        /// </summary>
        public static ErrorCode GetError()
        {
            var error = GL.GetError();
            if (error != ErrorCode.NoError)
                Debug.WriteLine("GL error " + error);
            return error;
        }

        public static Vector3 TranslateVector3(Vector3 v, Vector3 delta)
        {
            return v + delta;
        }

        /// <summary>
        /// Sets the fixed-function projection and model-view matrices back to identity.
        /// </summary>
        public static void ResetCamera()
        {
            GL.MatrixMode(MatrixMode.Projection);
            GL.LoadIdentity();
            GL.MatrixMode(MatrixMode.Modelview);
            GL.LoadIdentity();
        }
    }
}
