using System.Runtime.InteropServices;
using OpenTK;

namespace SylaNor.Maps.OTK
{
    /// <summary>
    /// Vertex with position and texture coordinate (20 bytes).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct TextureVertex : SylaNor.Shader.IUpdate
    {
        public Vector3 position;
        public Vector2 texuv;

        public TextureVertex(Vector3 position, Vector2 texuv)
        {
            this.position = position;
            this.texuv = texuv;
        }
    }
}
