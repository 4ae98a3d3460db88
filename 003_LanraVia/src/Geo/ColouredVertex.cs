using System.Runtime.InteropServices;
using OpenTK;
using OpenTK.Graphics;

namespace LanraVia.Geo
{
    /// <summary>
    /// A vertex with a colour, laid out for a GL vertex buffer: position (3 floats) then colour
    /// (4 floats), 28 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct ColouredVertex : SylaNor.Shader.IUpdate
    {
        public const int Size = 28;

        public Vector3 Position;

        public Color4 Color;

        public ColouredVertex(Vector3 position, Color4 color)
        {
            Position = position;
            Color = color;
        }
    }
}
