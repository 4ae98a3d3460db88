using OpenTK;
using OpenTK.Graphics.OpenGL;
using SylaNor.Maps.OTK;

namespace SylaNor.Maps.World
{
    public partial class MapmarksRendererWorld
    {
        /// <summary>
        /// Builds, once and on the render thread, the billboard shader and the quad every mark
        /// texture is drawn on.
        /// </summary>
        void Py9()
        {
            if (_vertexArray != null)
                return;
            _shader = new ShaderProgram(new ShaderBillboard());
            _vertexBuffer = new VertexBuffer<TextureVertex>(20, 4, 6);
            _vertexBuffer.AddVertex(new TextureVertex(new Vector3(-0.5f, -0.5f, 0), new Vector2(0, 1)));
            _vertexBuffer.AddVertex(new TextureVertex(new Vector3(0.5f, -0.5f, 0), new Vector2(1, 1)));
            _vertexBuffer.AddVertex(new TextureVertex(new Vector3(0.5f, 0.5f, 0), new Vector2(1, 0)));
            _vertexBuffer.AddVertex(new TextureVertex(new Vector3(-0.5f, 0.5f, 0), new Vector2(0, 0)));
            _vertexBuffer.SetIndices(new ushort[] { 0, 1, 2, 0, 2, 3 }, BeginMode.Triangles);
            _vertexArray = new VertexArray<TextureVertex>(_vertexBuffer,
                new VertexAttribute("position", 3, VertexAttribPointerType.Float, 20, 0, false),
                new VertexAttribute("texuv", 2, VertexAttribPointerType.Float, 20, 12, false));
            _vertexArray.CreateArray(_shader);
        }
    }
}
