using System.Collections.Generic;
using System.Runtime.CompilerServices;
using OpenTK.Graphics.OpenGL;

namespace SylaNor.Maps.OTK
{
    /// <summary>
    /// Defines a shader with lighting in combination with textures.
    /// </summary>
    public sealed class ShaderTextureLight : IShaders
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ShaderTextureLight"/> class.  
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ShaderTextureLight()
        {
            // Define the shaders.
            Shaders = new List<Shader>
                          {
                              VertexShader(),
                              FragmentShader()
                          };

            // Define the uniforms.
            Uniforms = new List<string>
                           {
                               // Projection Matrix.
                               "projection",

                               // ModelView Matrix.
                               "modelview",

                               "lighting",

                               ""
                           };
        }

        /// <summary>
        /// Gets or sets the shaders.
        /// </summary>
        /// <value>
        /// The shaders.
        /// </value>
        public List<Shader> Shaders
        {
            // Set in the constructor with the vertex shader first and the fragment shader second.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;

            // The setter is private, so only this class can replace the list.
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
            // Holds four entries: projection, modelview, lighting, and a final empty name.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;

            // Only the constructor assigns this list.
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
            // The vertex stage for the lit texture program.
            return new Shader(ShaderType.VertexShader, "");
        }

        /// <summary>
        /// Fragment shader code.
        /// </summary>
        /// <returns>A shader instance.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Shader FragmentShader()
        {
            // The fragment stage for the lit texture program.
            return new Shader(ShaderType.FragmentShader, "");
        }
    }
}
