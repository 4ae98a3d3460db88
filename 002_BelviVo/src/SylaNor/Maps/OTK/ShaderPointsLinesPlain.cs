/*
 * Supplies the GLSL 150 vertex and fragment sources and the uniform names for a two-stage program
 * that draws points and lines with banded edges.
 */
using System.Collections.Generic;
using OpenTK.Graphics.OpenGL;

namespace SylaNor.Maps.OTK
{
    public sealed class ShaderPointsLinesPlain : IShaders
    {
        public List<Shader> Shaders { get; private set; }
        public List<string> Uniforms { get; private set; }
        
        public ShaderPointsLinesPlain()
        {
            Shaders = new List<Shader>
            {
                vertexShader(),
                fragmentShader()
            };
            Uniforms = new List<string>
            {
                "matModelView",
                "matProj",
                "color",
                "linewidth",
                "linesize",
                "viewportsize"
            };
        }

        #region Shader

        /// <summary>
        /// Projects position through matProj times matModelView. It maps texcoord as a 2D
        /// homogeneous point through matTex, so an identity matTex leaves it unchanged.
        /// </summary>
        private Shader vertexShader()
        {
            return new Shader(ShaderType.VertexShader, @"#version 150 core

in vec3 position;
in vec2 texcoord;
 
uniform mat4 matModelView;
uniform mat4 matProj;
uniform mat3 matTex;

out vec2 v_TexCoord;

void main()
{
    v_TexCoord = (mat3(matTex) * vec3(texcoord, 1.0)).xy;
    //v_TexCoord = texcoord;
    gl_Position = matProj * matModelView * vec4(position, 1.0);
}");
        }

        /// <summary>
        /// Colors each pixel by comparing distline with v_Width.x, using bands of width mf = 5 /
        /// median, where median = 1 - t² of v_LinePosition, clamped to 0..1. With v_Width.x 10 and
        /// median 1, mf is 5: beyond 20 the pixel is transparent, from 15 to 20 s2_c fades toward
        /// white by at most color.a, from 5 to 15 it is s2_c, from 0 to 5 it blends from s3_c up to
        /// s2_c, and below 0 it is s3_c. Median 0.5 doubles mf to 10.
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
