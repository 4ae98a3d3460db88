/*
 * Wraps an OpenGL vertex array object around one vertex buffer and a fixed list of attribute
 * descriptions. CreateArray discards any earlier array and generates a new handle. While that
 * array is bound, it calls the buffer's RML and sets every attribute against the given shader
 * program, then unbinds, so the attribute layout is stored in the array. Render binds, has the
 * buffer draw, then unbinds. Dispose deletes the handle through the same cleanup path. The vertex
 * count and bounding box are read straight from the buffer.
 */
using IElevated = Wj.RJo;
using SylaNor.Shader;
using System;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using System.Runtime.CompilerServices;

namespace SylaNor.Maps.OTK
{
    internal sealed class VertexArray<TVertex> : IVertexArray, IDisposable where TVertex : struct, IUpdate
    {
        /// <summary>
        /// Zero means no array exists yet; HandleCleanup deletes only a nonzero handle and puts it
        /// back to zero.
        /// </summary>
        private int _handle;
        private VertexBuffer<TVertex> _vertexBuffer;
        private VertexAttribute[] _attributes;

        private Type _shaderType;

        public Type IShaderType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _shaderType;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _shaderType = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public VertexArray(VertexBuffer<TVertex> vertexBuffer, params VertexAttribute[] attributes)
        {
            IElevated.KP9YRz();
            _vertexBuffer = vertexBuffer;
            _attributes = attributes;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CreateArray(ShaderProgram program)
        {
            // Running cleanup first means a second CreateArray call replaces the old array instead
            // of leaking it. Cleanup also calls the buffer's cMv before RML runs below.
            HandleCleanup();
            _handle = GL.GenVertexArray();
            HelperOGL.GetError();
            Bind();
            _vertexBuffer.RML();
            var attributes = _attributes;
            // The attributes must be set while this array is bound, because OpenGL records
            // attribute pointers in whichever vertex array is currently bound.
            for (int i = 0; i < attributes.Length; i++)
            {
                attributes[i].Set(program);
            }
            UnBind();
        }

        private bool _isDisposed;

        public bool IsDisposed
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _isDisposed;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                _isDisposed = value;
            }
        }

        public int CountVertex
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _vertexBuffer.CountVertex;
            }
        }

        public VertexesBoundingBox BoundingBox
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _vertexBuffer.BoundingBox;
            }
        }


        [MethodImpl(MethodImplOptions.NoInlining)]

        public void Render()
        {
            Bind();
            _vertexBuffer.Render();
            UnBind();
        }

        /// <summary>
        /// No bind happens here, so the caller must already have bound this array, for example to
        /// draw several times under one Bind.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RenderRaw()
        {
            _vertexBuffer.Render();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Bind()
        {
            GL.BindVertexArray((uint)_handle);
            HelperOGL.GetError();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UnBind()
        {
            // Binding zero leaves no array bound, so later attribute calls cannot change this one.
            GL.BindVertexArray(0);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleCleanup()
        {
            if (_handle != 0)
            {
                GL.DeleteVertexArray((uint)_handle);
                HelperOGL.GetError();
                _handle = 0;
            }

            _vertexBuffer.cMv();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            HandleCleanup();

            IsDisposed = true;
        }
    }
}
