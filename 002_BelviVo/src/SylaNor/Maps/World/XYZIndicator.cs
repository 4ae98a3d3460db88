/*
 * Draws a line-based indicator from a vertex buffer, vertex array and shader program held in
 * fields. Setting Cursor moves vertex 7 in the buffer and rebuilds the vertex array against the
 * shader, so the next Render shows the new position. Render skips hidden instances, activates the
 * shader, applies the caller's uniforms, sets the line width to 3 and resets the camera before
 * drawing. The buffer, array and shader must exist before Cursor or Render is used.
 */
using System;
using System.Collections.Generic;
using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using LanraVia.Geo;
using SylaNor.Maps.OTK;
using System.Drawing;
using LanraVia.Db;

namespace SylaNor.Maps.World
{
	public class XYZIndicator : IRenderObject
	{
		/// <summary>
		/// Holds the vertices; the Cursor setter writes into it at index 7.
		/// </summary>
		private VertexBuffer<ColouredVertex> _vertexBuffer;
		private VertexArray<ColouredVertex> _vertexArray;
		private ShaderProgram _shader;
		private float _length;

		public XYZIndicator(float length)
		{
			_length = length;
		}

		/// <summary>
		/// Write-only; every set rewrites vertex 7 and rebuilds the whole array, so setting it each
		/// frame redoes that work each frame.
		/// </summary>
		public Vector3 Cursor
		{
			set
			{
				_vertexBuffer.SetPosition(7, value);
				_vertexArray.CreateArray(_shader);
			}
		}

		/// <summary>
		/// Empty, so RenderObjectTools.Initialize has no effect on this object.
		/// </summary>
		public void PrepareForView(IRenderObject sender, Wj.qwJ iCoordinateTransformer, bool shiftTransform)
		{
		}


		public void Render(Matrix4 projection_matrix, Matrix4 view_matrix)
		{
		}

		public void Render(List<Tuple<string, object>> shader_params)
		{
			if (Hidden)
				return;

			// Use comes first because uniforms are applied to the program currently in use.
			_shader.Use();
			_shader.SetUniforms(shader_params);

			GL.LineWidth(3f);
			HelperOGL.ResetCamera();
			_vertexArray.Render();
		}

		/// <summary>
		/// Only the vertex array is released here; when it is null the call simply returns.
		/// </summary>
		public void Dispose()
		{
			if (_vertexArray == null)
				return;
			_vertexArray.Dispose();
		}

		public int rLK()
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Never reports a hit and leaves list unchanged, so mouse picking passes over the
		/// indicator.
		/// </summary>
		public bool HitTest(Vector3 mouseposition, Coordinate screencenter, ref List<object> list)
		{
			return false;
		}


		public bool IsMouseOver
		{
			get
			{
				throw new NotImplementedException();
			}
			set
			{
				throw new NotImplementedException();
			}
		}

		public void TLb(eRenderLoopFlags flags)
		{
			throw new NotImplementedException();
		}

		public void ApplyChange(object sender, WhatsChanging whats)
		{
			throw new NotImplementedException();
		}

		private Vector3 _location;
		public Vector3 Location { get { return _location; } set { _location = value; } }

		private Vector4 _rotation;
		public Vector4 Rotation { get { return _rotation; } set { _rotation = value; } }

		private Vector3 _size;
		public Vector3 Size { get { return _size; } set { _size = value; } }

		private bool _changing;
		public bool IsChanging { get { return _changing; } set { _changing = value; } }

		private bool _selected;
		public bool Selected { get { return _selected; } set { _selected = value; } }

		private bool _hidden;

		public bool Hidden { get { return _hidden; } set { _hidden = value; } }

		private bool _rederlast;

		/// <summary>
		/// Chooses which RenderObjectTools.Render pass draws this object.
		/// </summary>
		public bool RenderLast { get { return _rederlast; } set { _rederlast = value; } }

		private string _key;
		public string Key { get { return _key; } set { _key = value; } }

		private string _name;
		public string Name { get { return _name; } set { _name = value; } }
	}
}
