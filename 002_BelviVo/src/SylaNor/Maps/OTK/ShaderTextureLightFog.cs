/*
 * Builds a two-stage GLSL 330 program for textured map tiles with lighting and distance fog. The
 * vertex stage computes a light intensity fInt from the normal and the sun and ambient directions,
 * and takes the clip position from TRANSFORMATION alone. The fragment stage multiplies the Flat
 * texture by fInt, then blends toward fog_color according to distance.
 */
using System.Collections.Generic;
using OpenTK.Graphics.OpenGL;
using System.Runtime.CompilerServices;


namespace SylaNor.Maps.OTK
{
    /// <summary>
    /// Creates shaders for map tiles drawing
    /// </summary>
    public sealed class ShaderTextureLightFog : IShaders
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
public ShaderTextureLightFog()
        {
            #region shaders
            // Only two stages are used: vertex, then fragment.
            Shaders = new List<Shader>
            {
                VertexS(),
                FragmentS(),
            };
            // FOG_END is used by the fragment shader and included in this list.
            Uniforms = new List<string> { "TRANSFORMATION", "sunDir3DLight", "ambientDir3DLight", "fog_color", "FOG_START", "FOG_END" };
            #endregion
        }
		
        /// <summary>
        /// Standard shaders
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
private Shader VertexS()
        {
            // With normal (0,0,1,0) and sunDir3DLight (0,0,-1), the dot product is 1 but (z+1)/2
            // is 0, so max gives the floor of 0.2. With ambientDir3DLight (0,0,-0.5), mix(0.2, 1,
            // 0.5) gives 0.6. The mix weight is not clamped, so a weight outside 0 to 1
            // extrapolates.
            return new Shader(ShaderType.VertexShader,
#region vertex_shader
@"#version 330

uniform mat4 TRANSFORMATION;
uniform vec3 sunDir3DLight;
uniform vec3 ambientDir3DLight;

layout (location = 0) in vec4 position;
layout (location = 1) in vec4 normal;
layout (location = 2) in vec2 textPosition;

out vec2 texPos;
out float fInt;

void main()
{
    fInt = max(dot(normal,- vec4(sunDir3DLight, 0.0f)) * (sunDir3DLight.z + 1) / 2, 0.2 );
    fInt = mix(fInt, 1, dot(normal,- vec4(ambientDir3DLight, 0.0f)));
    gl_Position = TRANSFORMATION * position;
    texPos = textPosition;
}");
            #endregion
		
        }
		
        /// <summary>
        /// Standard shaders
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
private Shader FragmentS()
        {
            // The distance is gl_FragCoord.z / gl_FragCoord.w, and the fog factor is linear
            // between FOG_START and FOG_END, clamped to 0 to 1. For example, a start of 10, an end
            // of 30 and a distance of 20 give a factor of 0.5, an even blend of the lit texture
            // and the fog color. Equal FOG_START and FOG_END divide by zero.
            return new Shader(ShaderType.FragmentShader,
#region fragment_shader
@"#version 330
uniform samplerCube Background;
uniform sampler2D Flat;
uniform vec3 fog_color;
uniform float FOG_START, FOG_END;

in vec2 texPos;
in float fInt;
out vec4 fragColor;

void main(void)
{
    float fog_factor;
    float realDist = gl_FragCoord.z / gl_FragCoord.w;
    fog_factor = (realDist - FOG_START) / (FOG_END - FOG_START);
    fog_factor = clamp(fog_factor, 0.0, 1.0);
    fragColor = mix(texture(Flat, texPos) * fInt, vec4(fog_color, 1.0f), fog_factor);
}");
            #endregion
        }
    }
}
