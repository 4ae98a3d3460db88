using System.Runtime.InteropServices;
using OpenTK;

namespace SylaNor.Maps.OTK
{
    /// <summary>
    /// Vertex with position, normal and texture coordinate (32 bytes).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct TextureVertexNormal : SylaNor.Shader.IUpdate
    {
        public Vector3 position;
        public Vector3 normal;
        public Vector2 texuv;

        public TextureVertexNormal(Vector3 position, Vector3 normal, Vector2 texuv)
        {
            this.position = position;
            this.normal = normal;
            this.texuv = texuv;
        }
    }
}
