using OpenTK.Graphics.OpenGL;
using SylaNor.Maps.OTK;

namespace SylaNor.Maps
{
    /// <summary>
    /// One input of a vertex shader and where it lies in the vertex struct.
    /// </summary>
    public class VertexAttribute
    {
        private readonly string _name;
        private readonly int _size;
        private readonly VertexAttribPointerType _type;
        private readonly int _stride;
        private readonly int _offset;
        private readonly bool _normalized;

        public VertexAttribute(string name, int size, VertexAttribPointerType type, int stride, int offset, bool normalized)
        {
            _name = name;
            _size = size;
            _type = type;
            _stride = stride;
            _offset = offset;
            _normalized = normalized;
        }

        /// <summary>
        /// Points the program's input of this name at the bound vertex buffer; an input the
        /// program does not use is left out.
        /// </summary>
        public void Set(ShaderProgram program)
        {
            int index = program.GetAttribLocation(_name);
            if (index < 0)
                return;
            GL.EnableVertexAttribArray(index);
            GL.VertexAttribPointer(index, _size, _type, _normalized, _stride, _offset);
        }
    }
}
