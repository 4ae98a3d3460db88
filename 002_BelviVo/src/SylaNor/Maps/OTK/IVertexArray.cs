using System;

namespace SylaNor.Maps.OTK
{
    /// <summary>
    /// A GL vertex array of any vertex type, as the renderers hold it.
    /// </summary>
    public interface IVertexArray : IDisposable
    {
        /// <summary>
        /// The shader (an IShaders type) the vertices are meant for.
        /// </summary>
        Type IShaderType { get; set; }

        bool IsDisposed { get; }

        VertexesBoundingBox BoundingBox { get; }

        /// <summary>
        /// Creates the GL array for the shader program.
        /// </summary>
        void CreateArray(ShaderProgram program);

        void Render();

        void Bind();

        void UnBind();

        /// <summary>
        /// Draws without binding.
        /// </summary>
        void RenderRaw();
    }
}
