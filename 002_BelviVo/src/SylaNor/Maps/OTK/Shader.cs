using System;
using System.Runtime.CompilerServices;
using OpenTK.Graphics.OpenGL;
using LanraVia.Diagnose;
using BelviVo;

namespace SylaNor.Maps.OTK
{
    /// <summary>
    /// Represents a shader program.
    /// </summary>
    public sealed partial class Shader
    {
        /// <summary>
        /// The version of the glsl code as reported by the driver.
        /// </summary>
        private static string ShaderVersion;

        /// <summary>
        /// Readonly, so it can only be set during construction and is fixed after that.
        /// </summary>
        private readonly int _handle;

        #region Properties

        /// <summary>
        /// Gets the handle.
        /// </summary>
        /// <value>
        /// The handle.
        /// </value>
        public int Handle
        {
            // Exposes the stored handle value.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _handle;
        }

        #endregion

        #region Cto

        /// <summary>
        /// Initializes a new static instance of the <see cref="Shader"/> class.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static Shader()
        {
            // detect the glsl version
            ShaderVersion = GL.GetString(StringName.ShadingLanguageVersion).Replace(".", "");
        }

        #endregion
    }
}
