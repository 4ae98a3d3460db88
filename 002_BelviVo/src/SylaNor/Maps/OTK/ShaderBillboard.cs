using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using OpenTK.Graphics.OpenGL;

namespace SylaNor.Maps.OTK
{
    /// <summary>
    /// Defines a shader for billboards.
    /// </summary>
    public sealed class ShaderBillboard : IShaders
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ShaderBillboard"/> class.  
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ShaderBillboard()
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
                "uv",
                "color",
                "screenSize",
                "screenPosition"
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
            // Filled once by the constructor, in the order the vertex shader then the fragment
            // shader.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            
            // Private setter, so callers can change the list contents but cannot swap in another
            // list.
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        /// <summary>
        /// Gets or sets the uniforms.
        /// </summary>
        /// <value>
        /// The uniforms.
        /// </value>
        public List<String> Uniforms
        {
            // Names are kept in declaration order: projection, modelview, uv, color, screenSize,
            // screenPosition.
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
            // Builds the vertex stage from the source text passed as the second argument.
            return new Shader(ShaderType.VertexShader, "");
        }

        /// <summary>
        /// Fragment shader code.
        /// </summary>
        /// <returns>A shader instance.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Shader FragmentShader()
        {
            // Builds the fragment stage; it is the second entry in Shaders.
            return new Shader(ShaderType.FragmentShader, "");
        }
    }
}
