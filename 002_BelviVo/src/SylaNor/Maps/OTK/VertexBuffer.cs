using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using OpenTK;
using OpenTK.Graphics.OpenGL;

namespace SylaNor.Maps.OTK
{
    /// <summary>
    /// Vertices and indices of one GL draw call, kept in memory and uploaded into a vertex and an
    /// index buffer object. Every vertex struct starts with its position (three floats); texture
    /// vertices follow it with their texture coordinate (two floats).
    /// </summary>
    public class VertexBuffer<T> where T : struct
    {
        private readonly int _stride;
        private readonly List<T> _vertices;
        private ushort[] _indices16;
        private uint[] _indices32;
        private BeginMode _mode = BeginMode.Triangles;
        private int _vbo;
        private int _ebo;
        private bool _dirty = true;

        /// <summary>
        /// stride: bytes per vertex; capacity: expected number of vertices; indicesPerVertex:
        /// expected number of indices per vertex.
        /// </summary>
        public VertexBuffer(int stride, int capacity, int indicesPerVertex)
        {
            _stride = stride;
            _vertices = new List<T>(Math.Max(0, capacity));
        }

        public int CountVertex => _vertices.Count;

        public VertexesBoundingBox BoundingBox
        {
            get
            {
                var box = new VertexesBoundingBox();
                for (int i = 0; i < _vertices.Count; i++)
                    box.AddMinMax(Position(i));
                return box;
            }
        }

        private Vector3 Position(int index)
        {
            T v = _vertices[index];
            return Unsafe.As<T, Vector3>(ref v);
        }

        /// <summary>
        /// Adds a vertex.
        /// </summary>
        public void AddVertex(T vertex)
        {
            _vertices.Add(vertex);
            _dirty = true;
        }

        /// <summary>
        /// Replaces all vertices.
        /// </summary>
        public void SetVertices(T[] vertices)
        {
            _vertices.Clear();
            _vertices.AddRange(vertices);
            _dirty = true;
        }

        /// <summary>
        /// Moves a vertex.
        /// </summary>
        public void SetPosition(int index, Vector3 position)
        {
            T v = _vertices[index];
            Unsafe.As<T, Vector3>(ref v) = position;
            _vertices[index] = v;
            _dirty = true;
        }

        /// <summary>
        /// Sets the texture coordinates: row 0 holds u and row 1 v of each vertex.
        /// </summary>
        public void SetCoordinates(float[,] uv)
        {
            int n = Math.Min(_vertices.Count, uv.GetLength(1));
            for (int i = 0; i < n; i++)
            {
                object v = _vertices[i];
                if (v is TextureVertex tv)
                {
                    tv.texuv = new Vector2(uv[0, i], uv[1, i]);
                    v = tv;
                }
                else if (v is TextureVertexNormal tn)
                {
                    tn.texuv = new Vector2(uv[0, i], uv[1, i]);
                    v = tn;
                }
                _vertices[i] = (T)v;
            }
            _dirty = true;
        }

        /// <summary>
        /// Sets 16 bit indices and how they are drawn.
        /// </summary>
        public void SetIndices(ushort[] indices, BeginMode mode)
        {
            _indices16 = indices;
            _indices32 = null;
            _mode = mode;
            _dirty = true;
        }

        /// <summary>
        /// Sets 32 bit indices and how they are drawn.
        /// </summary>
        public void SetIndices(uint[] indices, BeginMode mode)
        {
            _indices32 = indices;
            _indices16 = null;
            _mode = mode;
            _dirty = true;
        }

        private int IndexCount => _indices16?.Length ?? _indices32?.Length ?? 0;

        /// <summary>
        /// The nearest triangle hit by the ray; false if the mesh has no triangles or none is hit.
        /// </summary>
        public bool IsIntersected(Vector3 origin, Vector3 direction, out Vector3 hit)
        {
            hit = Vector3.Zero;
            if (_mode != BeginMode.Triangles)
                return false;
            float best = float.MaxValue;
            bool found = false;
            int count = IndexCount;
            for (int i = 0; i + 2 < count; i += 3)
            {
                int a = Index(i), b = Index(i + 1), c = Index(i + 2);
                if (HelperOGL.Intersection(Position(a), Position(b), Position(c), origin, direction, out var p)
                    || HelperOGL.Intersection(Position(a), Position(c), Position(b), origin, direction, out p))
                {
                    float d = (p - origin).LengthSquared;
                    if (d < best)
                    {
                        best = d;
                        hit = p;
                        found = true;
                    }
                }
            }
            return found;
        }

        private int Index(int i) => _indices16 != null ? _indices16[i] : (int)_indices32[i];

        /// <summary>
        /// Binds the buffers and uploads what changed; a bound vertex array records them.
        /// </summary>
        public void RML()
        {
            if (_vbo == 0)
                _vbo = GL.GenBuffer();
            if (_ebo == 0)
                _ebo = GL.GenBuffer();
            GL.BindBuffer(BufferTarget.ArrayBuffer, _vbo);
            GL.BindBuffer(BufferTarget.ElementArrayBuffer, _ebo);
            if (!_dirty)
                return;
            _dirty = false;
            var vertices = _vertices.ToArray();
            GL.BufferData(BufferTarget.ArrayBuffer, (IntPtr)(vertices.Length * _stride), vertices, BufferUsageHint.StaticDraw);
            if (_indices16 != null)
                GL.BufferData(BufferTarget.ElementArrayBuffer, (IntPtr)(_indices16.Length * sizeof(ushort)), _indices16, BufferUsageHint.StaticDraw);
            else if (_indices32 != null)
                GL.BufferData(BufferTarget.ElementArrayBuffer, (IntPtr)(_indices32.Length * sizeof(uint)), _indices32, BufferUsageHint.StaticDraw);
        }

        /// <summary>
        /// Draws; the vertex array using this buffer must be bound.
        /// </summary>
        public void Render()
        {
            if (_dirty)
                RML();
            int count = IndexCount;
            if (count == 0)
            {
                GL.DrawArrays((PrimitiveType)_mode, 0, _vertices.Count);
                return;
            }
            GL.DrawElements(_mode, count, _indices16 != null ? DrawElementsType.UnsignedShort : DrawElementsType.UnsignedInt, IntPtr.Zero);
        }

        /// <summary>
        /// Deletes the GL buffers; the data stays and is uploaded again on the next use.
        /// </summary>
        public void cMv()
        {
            if (_vbo != 0)
                GL.DeleteBuffer(_vbo);
            if (_ebo != 0)
                GL.DeleteBuffer(_ebo);
            _vbo = 0;
            _ebo = 0;
            _dirty = true;
        }
    }
}
