using System.Diagnostics;
using OpenTK.Graphics.OpenGL;

namespace SylaNor.Maps.OTK
{
    public sealed partial class Shader
    {
        /// <summary>
        /// Compiles a shader stage; code without a version line gets the driver's GLSL version.
        /// </summary>
        public Shader(ShaderType type, string code)
        {
            _handle = GL.CreateShader(type);
            if (!code.TrimStart().StartsWith("#version"))
                code = "#version " + ShaderVersion + "\n" + code;
            GL.ShaderSource(_handle, code);
            GL.CompileShader(_handle);
            GL.GetShaderInfoLog(_handle, out string infoLog);
            // As with linking, a compile message only breaks into an attached debugger.
            if (!string.IsNullOrEmpty(infoLog) && Debugger.IsAttached)
                Debugger.Break();
        }
    }
}
