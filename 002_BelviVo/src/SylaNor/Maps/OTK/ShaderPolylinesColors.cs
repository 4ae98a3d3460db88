/*
 * Builds a three-stage GLSL 330 program that draws each map line segment as a quad whose width
 * follows the screen size and zoom. The vertex stage projects the points and passes an integer
 * isArea flag to the geometry stage. The geometry stage turns each segment into a four-vertex
 * triangle strip. The fragment stage uses that flag to choose between a faded alpha and the plain
 * COLOR.
 */
using System.Collections.Generic;
using OpenTK.Graphics.OpenGL;
using System.Runtime.CompilerServices;

namespace SylaNor.Maps.OTK
{
    /// <summary>
    /// Creates shaders for map lines
    /// </summary>
    public sealed class ShaderPolylinesColors : IShaders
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
public ShaderPolylinesColors()
        {
            // The stages are created fresh for each instance, from the source strings below.
            Shaders = new List<Shader>
            {
                VertexS(),
                GeometryS(),
                FragmentS(),
            };
            // sizeScreen, lineWidth and MAP_WIDTH are read only by the geometry stage, and COLOR
            // only by the fragment stage.
            Uniforms = new List<string> { "COLOR", "TRANSFORMATION", "VIEW_PROJECTION", "MAP_WIDTH", "sizeScreen", "lineWidth", "PROJECTION" };
        }
		
        /// <summary>
        /// Standard shaders
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
private Shader GeometryS()
        {
            // For segment p0 to p1, unit = normalize(p0 - p1) and its perpendicular is divided by
            // sizeScreen per axis, then scaled by realLineWidth. For example, with lineWidth 2,
            // sizeScreen.x 1000 and VIEW_PROJECTION[0][0] 0, exp gives 1 and realLineWidth = (2 +
            // 2*1*1000)/1000 = 2.002. Each endpoint is then offset by -a and +a. If the two
            // endpoints are equal, normalize receives a zero vector and its result is undefined.
            // fMask flips the sign of y so that the fragment stage can fade the quad.
            return new Shader(ShaderType.GeometryShader,
#region geometry_shader
@"#version 330

layout (lines) in;
layout (triangle_strip, max_vertices = 4) out;
uniform float MAP_WIDTH;
uniform mat4 VIEW_PROJECTION;
uniform vec2 sizeScreen;
uniform float lineWidth;
flat in int vsIsArea[2];

flat out int gsIsArea;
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
    gsIsArea = vsIsArea[0];
    EmitVertex ();
    gl_Position = gl_in[0].gl_Position + vec4 (a, 0.0f, 0.0f);
    fMask = vec4 (a.x, -a.y, 0, 1);
    gsIsArea = vsIsArea[0];
    EmitVertex ();
    gl_Position = gl_in[1].gl_Position + vec4 (-a, 0.0f, 0.0f);
    fMask = vec4 (-a.x, a.y, 0, 1);
    gsIsArea = vsIsArea[1];
    EmitVertex ();
    gl_Position = gl_in[1].gl_Position + vec4 (a, 0.0f, 0.0f);
    fMask = vec4 (a.x, -a.y, 0, 1);
    gsIsArea = vsIsArea[1];
    EmitVertex ();

    EndPrimitive();
}");
            #endregion
        }
		
        /// <summary>
        /// Standard shaders
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
private Shader VertexS()
        {
            // Only VIEW_PROJECTION is applied to the position, and isArea is forwarded flat, with
            // no interpolation, because it is an integer.
            return new Shader(ShaderType.VertexShader,
#region vertex_shader
@"#version 330
layout (location = 0) in vec4 position;
layout (location = 1) in int isArea;
uniform mat4 TRANSFORMATION;

uniform mat4 PROJECTION, VIEW;
uniform mat4 VIEW_PROJECTION;

flat out int vsIsArea;

void main()
{
    gl_Position = VIEW_PROJECTION * position;
    vsIsArea = isArea;
            }");
            #endregion
        }
		
        /// <summary>
        /// Standard shaders
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
private Shader FragmentS()
        {
            // When the area flag is 1, alpha is 1 - |fMask.x + fMask.y|, so an interpolated mask
            // of (0.01, 0.02) gives 0.97. Any other flag value draws the solid COLOR, alpha
            // included.
            return new Shader(ShaderType.FragmentShader,
#region fragment_shader
@"#version 330
uniform vec4 COLOR;
flat in int gsIsArea;
in vec4 fMask;

out vec4 fragColor;
void main(void)
{
	if(gsIsArea == 1)
		fragColor = vec4(COLOR.xyz, 1.0 - abs(fMask.x + fMask.y));
	else 
		fragColor = COLOR;
}");
            #endregion
        }
    }
}
