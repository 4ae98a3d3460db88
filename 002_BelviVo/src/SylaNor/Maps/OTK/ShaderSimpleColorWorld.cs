/*
 * Builds a two-stage GLSL 330 program that fills geometry with one uniform color. The vertex stage
 * applies the per-object TRANSFORMATION first and VIEW_PROJECTION second. The fragment stage
 * writes COLOR unchanged, so alpha comes straight from that uniform.
 */
using System.Collections.Generic;
using OpenTK.Graphics.OpenGL;
using System.Runtime.CompilerServices;

namespace SylaNor.Maps.OTK
{
    /// <summary>
    /// Creates shaders for plane objects
    /// </summary>
    public sealed class ShaderSimpleColorWorld : IShaders
    {
        /// <summary>
        /// Shader for vertices
        /// </summary>
        public List<Shader> Shaders { [MethodImpl(MethodImplOptions.NoInlining)]
get; [MethodImpl(MethodImplOptions.NoInlining)]
private set; }
		
        /// <summary>
        /// Uniforms for shader
        /// </summary>
        public List<string> Uniforms { [MethodImpl(MethodImplOptions.NoInlining)]
get; [MethodImpl(MethodImplOptions.NoInlining)]
private set; }
		
        /// <summary>
        /// Standard shaders
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
public ShaderSimpleColorWorld()
        {
            // There is no geometry stage, so primitives are rasterized exactly as they are
            // submitted.
            Shaders = new List<Shader>
            {
                VertexS(),
                FragmentS(),
            };
            // These three names are the only uniforms the two stages read.
            Uniforms = new List<string> { "COLOR", "TRANSFORMATION", "VIEW_PROJECTION" };
        }
		
        /// <summary>
        /// Standard shaders
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
private Shader VertexS()
        {
            // The brackets make the model transform act first, so an object is placed in the world
            // before it is projected.
            return new Shader(ShaderType.VertexShader,
#region vertex_shader
@"#version 330

layout (location = 0) in vec4 position;
uniform mat4 TRANSFORMATION;

uniform mat4 PROJECTION, VIEW;
uniform mat4 VIEW_PROJECTION;

void main()
{
    gl_Position = VIEW_PROJECTION * (TRANSFORMATION * position);
}");
            #endregion
        }
		
        /// <summary>
        /// Standard shaders
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
private Shader FragmentS()
        {
            // Every fragment gets the same COLOR value, with no lighting or texture.
            return new Shader(ShaderType.FragmentShader,
#region fragment_shader
@"#version 330
uniform vec4 COLOR;

out vec4 fragColor;
void main(void)
{
    fragColor = COLOR;
}");
            #endregion
        }
    }
}
