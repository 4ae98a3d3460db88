/*
 * Draws polyline segments as quads through vertex, geometry and fragment stages, with the same
 * corner layout and banded fragment shading as ShaderPolylineArrows. The geometry stage differs in
 * two ways: linePositionX starts half a unit lower, and the start corners are never collapsed.
 * Values arrive through linewidth (width, then sideways offset), linesize, viewportsize, the two
 * matrices and color.
 */
using System.Collections.Generic;
using OpenTK.Graphics.OpenGL;

namespace SylaNor.Maps.OTK
{
    public sealed class ShaderPolylineDots : IShaders
    {
        public List<Shader> Shaders { get; private set; }
        public List<string> Uniforms { get; private set; }
        
        public ShaderPolylineDots()
        {
            Shaders = new List<Shader>
            {
                vertexShader(),
                geometryShader(),
                fragmentShader()
            };
            Uniforms = new List<string>
            {
                "matModelView",
                "matProj",
                "color",
                "linewidth",
                "linesize",
                "offset",
                "viewportsize"
            };
        }

        #region Shader

        private Shader geometryShader()
        {
            // linePositionX is 0.5 minus half of linesize.x over lineLength, so linesize.x 0.2
            // with lineLength 0.5 gives 0.3, and it goes negative once linesize.x exceeds
            // lineLength. lineSizeX and lineSizeY add linewidth.x to linesize before dividing by
            // lineLength, e.g. (0.1 + 0.05) / 0.5 = 0.3. They set the s value of the end corners
            // (1 + lineSizeX) and the t values of the two long sides.
            return new Shader(ShaderType.GeometryShader, @"#version 150 core
 
layout(lines) in;
layout(triangle_strip, max_vertices = 4) out;
 
uniform vec2 linewidth;
uniform vec2 linesize;
uniform vec2 viewportsize;

out vec2 v_LinePosition;
out vec2 v_Width;
out vec2 v_LineCenter;
out float v_DivLineLength2;
out float v_DistAlongLine;
out float v_DistOffsetLine;

void main()
{
    vec4 p1 = gl_in[0].gl_Position;
    vec4 p2 = gl_in[1].gl_Position;
    vec2 pp1 = p1.xy / p1.w;
    vec2 pp2 = p2.xy / p2.w;
    vec2 xbasis = pp2 - pp1;
    float lineLength = length( xbasis );
    float divLineLength2 = 1 / (lineLength * lineLength);
    vec2 ybasis = normalize( vec2( -xbasis.y, xbasis.x ) );
    
    float width = linewidth.x;
    float offset = linewidth.y;
    
    float wx = -width * xbasis.x / lineLength / viewportsize.x;
    float wy = -width * xbasis.y / lineLength / viewportsize.y;
    float xx = -offset * ybasis.x / viewportsize.x;
    float xy = -offset * ybasis.y / viewportsize.y;

    vec2 p1x = pp1 + vec2(-((wx + wy) + xx), -((wy - wx) + xy));
    vec2 p1y = pp1 + vec2((wy - wx) - xx, (wx + wy) - xy);
    vec2 p2x = pp2 + vec2((wx + wy) - xx, (wy - wx) - xy);
    vec2 p2y = pp2 + vec2((wy - wx) + xx, -((wx + wy) + xy));
    
    float lineSizeX = (linesize.x + linewidth.x) / lineLength;
    float lineSizeY = (linesize.y + linewidth.x) / lineLength;
    float linePositionX = 0.5 - ((linesize.x / lineLength) / 2);
    
    gl_Position = vec4(p1x, p1.zw); v_LinePosition = vec2(linePositionX, lineSizeY); v_Width = linewidth; v_LineCenter = pp1; v_DivLineLength2 = divLineLength2; v_DistAlongLine = 0.0; v_DistOffsetLine = offset; EmitVertex();
    gl_Position = vec4(p1y, p1.zw); v_LinePosition = vec2(linePositionX, -lineSizeX); v_Width = linewidth; v_LineCenter = pp1; v_DivLineLength2 = divLineLength2; v_DistAlongLine = 0.0; v_DistOffsetLine = offset; EmitVertex();
    gl_Position = vec4(p2x, p2.zw); v_LinePosition = vec2(1 + lineSizeX, lineSizeY); v_Width = linewidth; v_LineCenter = pp2; v_DivLineLength2 = divLineLength2; v_DistAlongLine = lineLength; v_DistOffsetLine = offset; EmitVertex();
    gl_Position = vec4(p2y, p2.zw); v_LinePosition = vec2(1 + lineSizeX, -lineSizeX); v_Width = linewidth; v_LineCenter = pp2; v_DivLineLength2 = divLineLength2; v_DistAlongLine = lineLength; v_DistOffsetLine = offset; EmitVertex();
    
    EndPrimitive();
}");

        }

        private Shader vertexShader()
        {
            // Applies projection after model-view without dividing by w, since the geometry stage
            // divides clip coordinates itself.
            return new Shader(ShaderType.VertexShader, @"#version 150 core

in vec3 position;
 
uniform mat4 matModelView;
uniform mat4 matProj;

void main()
{
    gl_Position = matProj * matModelView * vec4(position, 1.0);
}");
        }

        /// <summary>
        /// median peaks at 1 where the interpolated t is 0 and falls to 0 once |t| reaches 1.
        /// Because mf = 5 / median, the bands are narrowest along that centre line. s1_c mixes
        /// color toward a copy with RGB cut by 30%, weighted by 1.5 × median. s2_c is white at
        /// median 0 and reaches s1_c near median 0.77. s3_c fades s2_c to transparent black as
        /// median falls.
        /// </summary>
        private Shader fragmentShader()
        {
            return new Shader(ShaderType.FragmentShader, @"#version 150 core
#extension GL_ARB_explicit_attrib_location : enable

in vec2 v_LinePosition;
in vec2 v_Width;
in vec2 v_LineCenter;
in float v_DivLineLength2;
in float v_DistAlongLine;
in float v_DistOffsetLine;

uniform vec4 color;
  
out vec4 outColor;
 
void main()
{
    float distsq = (v_DistAlongLine - (v_LinePosition.s * v_Width.s)) * (v_DistAlongLine - (v_LinePosition.s * v_Width.s)) * v_DivLineLength2;
    float median = clamp(1.0 - (v_LinePosition.t * v_LinePosition.t), 0.0, 1.0);
    float distline = distance(v_LineCenter * distsq, v_LineCenter + v_DistOffsetLine) + ((1.0 - median) * 5);
    float mf = 5 / median;
    
    vec4 s1_c = mix(color, vec4(color.rgb - (color.rgb * 0.3), color.a), median * 1.5);
    vec4 s2_c = mix(vec4(1.0, 1.0, 1.0, color.a), s1_c, clamp(median * 1.3, 0.0, 1.0));
    vec4 s3_c = mix(vec4(0.0, 0.0, 0.0, 0.0), s2_c, median);
    
    if (distline > v_Width.x + (mf * 2)) {
        outColor = vec4(0.0, 0.0, 0.0, 0.0);
    } else if (distline > v_Width.x + mf) {
        float mixfactor = (distline - (v_Width.x + mf)) / mf;
        outColor = mix(s2_c, vec4(1.0, 1.0, 1.0, color.a), clamp(mixfactor, 0.0, color.a));
    } else if (distline > v_Width.x - mf) {
        outColor = s2_c;
    } else if (distline > v_Width.x - (mf * 2)) {
        float mixfactor = (distline - (v_Width.x - (mf * 2))) / mf;
        outColor = mix(s3_c, s2_c, clamp(mixfactor, 0.0, 1.0));
    } else {
        outColor = s3_c;
    }
}");
        }

        #endregion
    }
}
