/*
 * Draws the points of a segment set as outlined dots in the OpenGL map scene. OnFrontendChange,
 * and any resolution change seen in OnRender, build a reduced point vertex array into a pending
 * slot. Render later swaps that array in, uploads it with the cached shader and draws it, so the
 * GPU upload happens inside Render.
 */
using LanraVia.Db;
using LanraVia.Db.Style;
using LanraVia.Geo;
using BelviVo;
using SylaNor.Maps.OTK;
using SylaNor.Maps.World;
using System;
using System.Collections.Generic;
using SylaNor.Maps.World.Shape;

namespace SylaNor.Maps.Scene
	{
	public partial class DotsRenderer : IRenderObject
		{
		IMapControlQvx1 _mapControl;
		Segments _segments;
		IVertexArray _vertexArray;
		/// <summary>
		/// Pending array from CreateGeometry; the next Render uploads it and moves it to
		/// _vertexArray.
		/// </summary>
		IVertexArray _newVA;
		ShaderProgram _shader;
		IMarkStyle _style;
		/// <summary>
		/// Resolution the current geometry was built for; OnRender compares against it to skip
		/// needless rebuilds.
		/// </summary>
		double _resolutionDP;
		int _pixel;
		OpenTK.Vector3 _size;
		bool _hidden;
		bool _renderLast;
		bool _isMouseOver;
		string _name;

		public void OnFrontendChange(object sender, WhatsChanging what)
			{
			// Expects a list whose first item is the Segments and whose second is the mark style;
			// the dot style is taken from that mark style's extras.
			var infos = sender as List<object>;
			_segments = infos[0] as Segments;
			var markStyle = infos[1] as IMarkStyle;
			_style = (IMarkStyle)markStyle.MarkStyleEx.GetExtraStyle(markStyle, MarkStyleEx.WhichExtra.Dot);
			CreateGeometry();
			}



		public void OnRender(IRenderObject onlythis, Wj.qwJ viewshape, bool fullscreen)
			{
			if(_resolutionDP == _mapControl.ResolutionDegreePerPixel)
				return;
			CreateGeometry();
			}


		void CreateGeometry()
			{
			_resolutionDP = _mapControl.ResolutionDegreePerPixel;
			// Reduction tolerance in pixels is line size times render scale times five. For
			// example, size 2 px at scale 1 gives 10 px, and at 0.0001 degrees per pixel that
			// becomes 0.001 degrees.
			var size = StyleExtensions.StyleSizeToLinePixel(_style.Size1) * QvxApp.Settings.Maps.RenderScaleFactor * 5;
			var minresolution = _resolutionDP * size;
			var r = _segments.ReducedSimple(minresolution, out int outpoints);
			_newVA = OTK.VboGeometries.Polylines.CreatePoints(r, _mapControl.WorldShape);
			}



		bool CreateThisSceneElement()
			{
			if(_newVA != null)
				{
				_shader = ShaderCache.Get(_mapControl.UniqueId, _newVA.IShaderType);
				if(_vertexArray != null)
					_vertexArray.Dispose();
				_vertexArray = _newVA;
				_vertexArray.CreateArray(_shader);
				_newVA = null;
				return true;
				}
			
			// No new geometry: reuse the current array and fetch its shader again.
			if(_vertexArray != null)
				{
				_shader = ShaderCache.Get(_mapControl.UniqueId, _vertexArray.IShaderType);
				return true;
				}
			return false;
			}

		public void Render(List<Tuple<string, object>> shader_params)
			{
			if(!CreateThisSceneElement())
				return;

			var offsetparam = new Tuple<string, object>("u_worldOffset", _mapControl.WorldShape.Offset); //wegen reduced only at render nach dem relativieren!!!
			_shader.SetUniforms(shader_params, offsetparam);
			OTK.VboGeometries.Polylines.RenderOutlined(_shader, _vertexArray, _style, 1f, 3f);



			}



		#region interface IRenderObject
		public void Dispose()
			{
			if(_vertexArray != null)
				_mapControl.ReleaseGlResource(_vertexArray);
			}

		public bool MouseEvent(OpenTK.Vector3 world_point, Coordinate world_coordinate, ref List<object> info_out)
			{
			return false;
			}
		
		public OpenTK.Vector3 Size { get => _size; set { _size = value; } }

		public bool Hidden { get => _hidden; set { _hidden = value; } }

		public bool RenderLast { get => _renderLast; set { _renderLast = value; } }

		public bool IsMouseOver { get => _isMouseOver; set { _isMouseOver = value; } }

		public string Name { get => _name; set { _name = value; } }
		#endregion
		}
	}
