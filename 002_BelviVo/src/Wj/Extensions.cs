/*
 * Provides integer-size helpers and a crosshair overlay for the map view. TwX adds extension
 * methods on FwN: the product of its two dimensions, a qwJ rectangle placed at IntPoint.Empty, and
 * truncating scaling. Crosshair implements IRenderObject as two screen-spanning lines through one
 * point. Render builds the shader and vertex buffer on its first visible call, and ApplyChange
 * then moves the four line endpoints. Both return early while Hidden is true.
 */
using LanraVia.Geo;
using SylaNor.Maps;
using SylaNor.Maps.OTK;
using SylaNor.Maps.World;
using OpenTK.Graphics.OpenGL;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Wj
{
	public static class TwX
	{
		/// <summary>
		/// Multiplies Width, cast to int, by UZP(); a 10 by 20 size gives 200.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
public static int PZc(this FwN a)
		{
			return (int)a.Width * a.UZP();
		}

		/// <summary>
		/// The result has the same dimensions as the size, with its origin at IntPoint.Empty.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
public static qwJ xZh(this FwN a)
		{
			return new qwJ(IntPoint.Empty, a);
		}

		/// <summary>
		/// Each dimension is multiplied as a float, then cast to int, which truncates toward zero:
		/// 10 by 15 at scale 0.5 gives 5 by 7, since 7.5 becomes 7.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
public static FwN Scale(this FwN size, float scale)
		{
			FwN result = new FwN((int)((float)size.Width * scale), (int)((float)size.UZP() * scale));
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool HasNoState()
		{
			return _state == null;
		}

		internal static object _state;
	}
}
namespace SylaNor.World
{
	/// <summary>
	/// Перекрестие в центре
	/// </summary>
	public class Crosshair : IRenderObject
	{
		/// <summary>
		/// Holds four coloured vertices of 28 bytes each: a 3-float position (12 bytes) plus a
		/// 4-float colour (16 bytes).
		/// </summary>
		VertexBuffer<ColouredVertex> _vertexBuffer;
		VertexArray<ColouredVertex> _vertexArray;
		ShaderProgram _shader;
		IMapControlQvx1 _mapControl;
		OpenTK.Graphics.Color4 _color;
		bool _hidden;
		bool _renderLast;
		string _name;
		OpenTK.Vector3 _size;
		bool _isMouseOver;

		/// <summary>
		/// No GL objects are created here. Init creates them on the first Render that runs while
		/// the crosshair is visible.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Crosshair(IMapControlQvx1 mapControl, bool visible)
		{
			InitializeRuntime();
			RenderLast = true;
			Hidden = !visible;
			_mapControl = mapControl;
		}

		/// <summary>
		/// The null checks make repeated calls do nothing, so Render can call this every frame.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void Init()
		{
			if (_shader == null)
				_shader = new ShaderProgram(new ShaderColor());

			if (_vertexBuffer == null)
			{
				_color = OpenTK.Graphics.Color4.Gray;
				_vertexBuffer = new VertexBuffer<ColouredVertex>(28, 4, 2);

				// All four vertices start at the origin. ApplyChange writes the real endpoints on every
				// redraw, so before the first ApplyChange the lines are degenerate.
				_vertexBuffer.AddVertex(new ColouredVertex(OpenTK.Vector3.Zero, _color));
				_vertexBuffer.AddVertex(new ColouredVertex(OpenTK.Vector3.Zero, _color));
				_vertexBuffer.AddVertex(new ColouredVertex(OpenTK.Vector3.Zero, _color));
				_vertexBuffer.AddVertex(new ColouredVertex(OpenTK.Vector3.Zero, _color));
				// Indices 0-1 form the vertical line and 2-3 the horizontal one under
				// BeginMode.Lines. The order must match the slots ApplyChange writes.
				ushort[] индексы = new ushort[]{0, 1, 2, 3};

				_vertexBuffer.SetIndices(индексы, BeginMode.Lines);

				// The first attribute reads 3 floats at offset 0 and the second reads 4 floats at
				// offset 12 (Vector3.SizeInBytes). Both use the 28-byte stride that the buffer was
				// created with.
				_vertexArray = new VertexArray<ColouredVertex>(
					_vertexBuffer,
					new VertexAttribute((string)GetString(19262), 3, VertexAttribPointerType.Float, 28, 0, false),
					new VertexAttribute((string)GetString(19284), 4, VertexAttribPointerType.Float, 28, OpenTK.Vector3.SizeInBytes, false)
				);

				_vertexArray.CreateArray(_shader);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Render(List<Tuple<string, object>> shader_params)
		{
			// Returning before Init means a crosshair that has never been shown allocates no
			// shader or buffers.
			if (Hidden)
				return;
			Init();
			_shader.SetUniforms(shader_params);
			GL.LineWidth(1);
			HelperOGL.GetError();
			// With the depth test off, the lines draw over scene geometry. The depth test is
			// switched back on afterwards, whatever its state was before this call.
			GL.Disable(EnableCap.DepthTest);
			_vertexArray.Render();

			GL.Enable(EnableCap.DepthTest);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ApplyChange(object _params, LanraVia.Db.WhatsChanging whatsChanging)
		{
			// Also returns while hidden. If the crosshair is shown and ApplyChange runs before any Render
			// has called Init, _vertexBuffer is still null.
			if (Hidden)
				return;
			// _params must be a List<int> holding at least crossX, crossY, winWidth and winHeight,
			// or the cast or indexing throws. For example, (100, 50, 800, 600) gives a vertical
			// line from (100,0) to (100,600) and a horizontal line from (0,50) to (800,50).
			var hh = (List<int>)_params;
			int _crossX = hh[0], _crossY = hh[1], winWidth = hh[2], winHeight = hh[3];

			var pos1 = new OpenTK.Vector3(_crossX, 0, 0); //сверху вниз
			_vertexBuffer.SetPosition(0, pos1);
			var pos2 = new OpenTK.Vector3(_crossX, winHeight, 0);
			_vertexBuffer.SetPosition(1, pos2);

			var pos3 = new OpenTK.Vector3(0, _crossY, 0); //слева направо
			_vertexBuffer.SetPosition(2, pos3);
			var pos4 = new OpenTK.Vector3(winWidth, _crossY, 0);
			_vertexBuffer.SetPosition(3, pos4);

			// CreateArray is run again with the shader after the four positions are written.
			_vertexArray.CreateArray(_shader);
		}

		/// <summary>
		/// Does nothing if Init has never run; only the vertex array is disposed here.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
			if (_vertexArray != null)
			{
				_vertexArray.Dispose();
			}
		}

		public bool Hidden
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _hidden;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_hidden = value;
			}
		}
		public bool RenderLast
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _renderLast;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_renderLast = value;
			}
		}
		public string Name
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _name;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_name = value;
			}
		}
		public OpenTK.Vector3 Size
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _size;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_size = value;
			}
		}

		public bool IsMouseOver
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _isMouseOver;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_isMouseOver = value;
			}
		}

		/// <summary>
		/// Left empty: the crosshair takes no part in view preparation.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void PrepareForView(IRenderObject childObject, Wj.qwJ objectSize, bool invokeChildOnResize)
		{
		}

		/// <summary>
		/// Always returns false and leaves selRetObjs unchanged, so the crosshair is never picked
		/// by the mouse.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
public bool HitTest(OpenTK.Vector3 renderFrom, Coordinate mousePos, ref List<object> selRetObjs)
		{
			return false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void InitializeRuntime()
		{
			Wj.RJo.KP9YRz();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool IsInstanceMissing()
		{
			return _instance == null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Crosshair GetInstance()
		{
			return _instance;
		}

		/// <summary>
		/// Returns the same gray that Init assigns to the vertices.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static OpenTK.Graphics.Color4 DefaultColor()
		{
			return OpenTK.Graphics.Color4.Gray;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetString(int id)
		{
			return Wj.SJ0.Q903(id);
		}

		/// <summary>
		/// The casts throw InvalidCastException if the arguments are not of the expected buffer or
		/// shader types.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetVertex(object buffer, int index, OpenTK.Vector3 position)
		{
			((VertexBuffer<ColouredVertex>)buffer).SetPosition(index, position);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void UpdateArray(object array, object shader)
		{
			((VertexArray<ColouredVertex>)array).CreateArray((ShaderProgram)shader);
		}

		internal static Crosshair _instance;
	}
}
