using System.Collections.Generic;
using System.Runtime.CompilerServices;
using OpenTK.Graphics.OpenGL;

namespace SylaNor.Maps.OTK
{
    /// <summary>
    ///     Defines a shader which uses just fixed color and texture.
    /// </summary>
    public sealed class ShaderTexture : IShaders
    {
        /// <summary>
        /// Gets or sets the shaders.
        /// </summary>
        /// <value>
        /// The shaders.
        /// </value>
        public List<Shader> Shaders
        {
            // No constructor is shown here, so this stays null unless it is assigned elsewhere in
            // the class.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;

            // Only code inside this class can assign the list.
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        /// <summary>
        /// Gets or sets the uniforms.
        /// </summary>
        /// <value>
        /// The uniforms.
        /// </value>
        public List<string> Uniforms
        {
            // Like Shaders, this is null unless it is assigned elsewhere in the class.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        /// <summary>
        /// Vertex shader code.
        /// </summary>
        /// <returns>A shader instance.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Shader VertexShader()
        {
            // The vertex stage, created from the given source text.
            return new Shader(ShaderType.VertexShader, "");
        }

        /// <summary>
        /// Fragment shader code.
        /// </summary>
        /// <returns>A shader instance.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Shader FragmentShader()
        {
            // The fragment stage, created from the given source text.
            return new Shader(ShaderType.FragmentShader, "");
        }
    }
}
