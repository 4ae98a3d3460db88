/*
 * Builds a GLSL 330 line program in three stages: the vertex stage applies VIEW_PROJECTION to the
 * position only, the geometry stage widens each segment into a four-vertex strip, and the fragment
 * stage fades every fragment. The width and mask math matches ShaderPolylinesColors, but there is
 * no per-vertex area flag, so no line is drawn with solid alpha.
 */
using System.Collections.Generic;
using OpenTK.Graphics.OpenGL;
using System.Runtime.CompilerServices;
namespace SylaNor.Maps.OTK
{
    /// <summary>
    /// Creates shaders for map lines
    /// </summary>
    public sealed class ShaderPolylinesUni : IShaders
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
private Shader GeometryS()
        {
            // Each segment is widened by offsets of plus and minus a, where a is the perpendicular
            // to p0 - p1 divided by sizeScreen and scaled by realLineWidth. Coincident endpoints
            // make normalize undefined. With no flag to pass on, only gl_Position and fMask are
            // written before each EmitVertex.
            return new Shader(ShaderType.GeometryShader,
#region geometry_shader
@"#version 330

layout (lines) in;
layout (triangle_strip, max_vertices = 4) out;
uniform float MAP_WIDTH;
uniform mat4 VIEW_PROJECTION;
uniform vec2 sizeScreen;
uniform float lineWidth;

out vec4 fMask;

void main(void)     
{
    float realLineWidth = (lineWidth + lineWidth * exp(VIEW_PROJECTION[0][0] / MAP_WIDTH * 2 * 3.1415926535898) * sizeScreen.x ) / sizeScreen.x;
    vec2 ps[2];
    ps[0] = gl_in[0].gl_Position.xy;
    ps[1] = gl_in[1].gl_Position.xy;
    vec2 unit = normalize(ps[0] - ps[1]);
    vec2 a = vec2(-unit.y/sizeScreen.x, unit.x/sizeScreen.y)  * realLineWidth;
    gl_Position = gl_in[0].gl_Position + vec4 (-a, 0.0f, 0.0f);
    fMask = vec4 (-a.x, a.y, 0, 1);
    EmitVertex ();
    gl_Position = gl_in[0].gl_Position + vec4 (a, 0.0f, 0.0f);
    fMask = vec4 (a.x, -a.y, 0, 1);
    EmitVertex ();
    gl_Position = gl_in[1].gl_Position + vec4 (-a, 0.0f, 0.0f);
    fMask = vec4 (-a.x, a.y, 0, 1);
    EmitVertex ();
    gl_Position = gl_in[1].gl_Position + vec4 (a, 0.0f, 0.0f);
    fMask = vec4 (a.x, -a.y, 0, 1);
    EmitVertex ();

    EndPrimitive();
}");
            #endregion
        }
		
        /// <summary>
        /// Standard shaders
        /// </summary>
        private Shader VertexS()
        {
            // TRANSFORMATION, PROJECTION and VIEW are declared, but only VIEW_PROJECTION affects
            // the position.
            return new Shader(ShaderType.VertexShader,
#region vertex_shader
 @"#version 330
layout (location = 0) in vec4 position;
uniform mat4 TRANSFORMATION;

uniform mat4 PROJECTION, VIEW;
uniform mat4 VIEW_PROJECTION;

void main()
{
    gl_Position = VIEW_PROJECTION * position;
            }");
            #endregion
        }
		
        /// <summary>
        /// Standard shaders
        /// </summary>
        private Shader FragmentS()
        {
            // The "\r" joins the version directive to the newline that starts the verbatim string.
            // Alpha is always 1 - |fMask.x + fMask.y|: for a = (0.002, 0.003), the first vertex
            // gets fMask (-0.002, 0.003) and alpha 0.999.
            return new Shader(ShaderType.FragmentShader,
#region fragment_shader
"#version 330\r" + @"
uniform vec4 COLOR;
in vec4 fMask;

out vec4 fragColor;
void main(void)
{
    fragColor = vec4(COLOR.xyz, 1.0 - abs(fMask.x + fMask.y));
}");
            #endregion
        }
    }
}
