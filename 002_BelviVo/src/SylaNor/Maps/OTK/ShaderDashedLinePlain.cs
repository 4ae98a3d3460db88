/*
 * Builds a GLSL 1.40 shader pair for drawing stippled lines. The vertex shader only moves 2D
 * positions through u_MVP. The fragment shader makes a repeating pattern from window pixel
 * coordinates, and the geometry only limits where that pattern shows. Both sources are built as
 * strings in the constructor, and Uniforms names the values the caller must supply.
 */
using LanraVia.Qmv;
using System.Collections.Generic;
using OpenTK.Graphics.OpenGL;

namespace SylaNor.Maps.OTK
{
    public sealed class ShaderDashedLinePlain : IShaders
    {
       
        public ShaderDashedLinePlain()
        {
            Shaders = new List<Shader> { vertexShader(), fragmentShader() };
            // Each name matches a uniform declared in one of the two sources built below, so
            // renaming one means changing both.
            Uniforms = new List<string>() { "u_MVP", "g_PatternColor", "g_DashWidth", "g_GapWidth", "g_LineWidth", "g_HaloWidth", "g_DashOrigin" };
        }

        public List<Shader> Shaders { get; private set; }

        public List<string> Uniforms { get; private set; }

        private Shader vertexShader()
        {
            string p = "";
            p += "#version 140\n";
            p += "#extension GL_ARB_explicit_uniform_location : enable\n";//required for some intel graphic cards

            /* Vertex attributes */
            p += "in vec2 v_Pos;\n";

            /* Uniforms */
            p += "uniform mat4 u_MVP;\n";

            p += "\n";

            p += "void main(void) {\n";
            // Positions are flat: z is fixed at 0 and w at 1 before the matrix is applied.
            p += "  gl_Position = u_MVP * vec4(v_Pos, 0., 1.);\n";
            p += "}\n";

            return new Shader(ShaderType.VertexShader, p);
        }

        private Shader fragmentShader()
        {
            string p = "";
            p += "#version 140\n";
            p += "#extension GL_ARB_explicit_uniform_location : enable\n";//required for some intel graphic cards

            /* Fragment shader */
            p += "uniform vec4  g_PatternColor;\n";
            p += "uniform float g_DashWidth;\n";
            p += "uniform float g_GapWidth;\n";
            p += "uniform float g_LineWidth;\n";
            p += "uniform float g_HaloWidth;\n";
            p += "uniform vec2  g_DashOrigin;\n";

            p += "\n";

            p += "void main (void) {\n";

            p += "  float tick = g_DashWidth + g_GapWidth;\n";

            p += "  // Ticks localization\n";
            // Flooring snaps to whole pixels measured from g_DashOrigin, so the pattern is
            // anchored to the window rather than to the line's own coordinates.
            p += "  vec2 delta = floor(gl_FragCoord.xy - g_DashOrigin);\n";
            p += "  vec2 fr = (delta / tick);\n";
            p += "  fr = fract(fr);\n";

            p += "  // Horizontal mask does not depend on Y\n";
            p += "  float h_shape = step(fr.x, g_LineWidth / tick);\n";

            p += "  // Vertical vertical does not depend on X\n";
            p += "  float t = (tick - g_DashWidth) / 2.;\n";
            p += "  float w = (g_DashWidth - g_LineWidth) / 2.;\n";
            p += "  float v_shape = step(w, abs(fr.y * tick - (t + g_DashWidth / 2)));\n";

            p += "  // Stipple mask is combination of three masks above\n";
            p += "  float mask = max(h_shape, v_shape);\n";

            p += "  // Final fragment color\n";
            // Only the RGB of g_PatternColor is used, and alpha comes from the 0-or-1 mask.
            p += "  gl_FragColor = vec4(g_PatternColor.rgb, mask);\n";
            p += "}\n";

            return new Shader(ShaderType.FragmentShader, p);
        }
    }

   
}
