/*
 * Turns keyboard state in _keys into camera zoom, pan, rotate and reset actions on the globe.
 * While _keys.keypressed is set, zoom and pan keys act on every call, and Control shrinks each
 * step. Otherwise DrawInMap.ProcessKeys gets the keys first, and the single-shot commands run only
 * when it declines them. On that path every key flag is cleared afterwards.
 */
using Microsoft.Win32;
using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using OpenTK.Input;
using LanraVia.Geo;
using LanraVia.Maps;
using BelviVo;
using SylaNor.Maps.World.Draw;
using SylaNor.Maps.World.Shape;
using System;

namespace SylaNor.Maps.World
{
	public partial class WorldGlobeOGL : IMapControlQvx1
	{
		private async void DoKeyEvents()
		{
			// No input is handled and no flags are cleared until a camera position exists.
			if (CamPosition == OpenTK.Vector3.Zero) { return; }

			if (_keys.keypressed)
			{
				// Pan detail grows with map width and is capped at 1. For example, a width of 50
				// gives 0.5 and a width of 300 gives 1.
				float detail = (float)(_currentMapDetail.Width / 100d);
				if (detail > 1) { detail = 1f; }
				float zoomspeed = _keys.KeyControl ? 0.2f : 1f;

				if (_keys.Key(107) || _keys.Key(187))
				{
					OnCameraPropertyChangeDelta(1f * zoomspeed, CenterPoint());
				}
				else if (_keys.Key(109) || _keys.Key(189))
				{
					OnCameraPropertyChangeDelta(-1f * zoomspeed, CenterPoint());
				}
				else if (_keys.Key(38))
				{
					OnCameraPropertyChangeCoord(CameraProperty.MoveNorth, retUp, zoomspeed, retRight, detail);
				}
				else if (_keys.Key(40))
				{
					OnCameraPropertyChangeCoord(CameraProperty.MoveSouth, retUp, -zoomspeed, retRight, detail);
				}
				else if (_keys.Key(39))
				{
					// With Shift held, this key rotates the view instead of panning it, at twice
					// the step. The opposite key rotates with the opposite sign.
					if (_keys.KeyShift) { OnCameraPropertyChangeCoord(CameraProperty.DragRotate, -zoomspeed * 2f, CenterPoint(), retRight, new CurrentMouseKeysStatus() { dragdirection = eMouseStatus.Rotate }); }
					else OnCameraPropertyChangeCoord(CameraProperty.MoveEast, retRight, zoomspeed, detail);
				}
				else if (_keys.Key(37))
				{
					if (_keys.KeyShift) { OnCameraPropertyChangeCoord(CameraProperty.DragRotate, zoomspeed * 2f, CenterPoint(), retRight, new CurrentMouseKeysStatus() { dragdirection = eMouseStatus.Rotate }); }
					else OnCameraPropertyChangeCoord(CameraProperty.MoveWest, retRight, -zoomspeed, detail);
				}
				// Returning here skips the flag clearing below, so held keys keep acting on later
				// calls.
				return;
			}

			if (!DrawInMap.ProcessKeys(_keys))
			{
				if (_keys.Key('1') || _keys.Key(97))
				{
					Zoom = 1f;
				}
				else if (_keys.Key('2') || _keys.Key(98))
				{
					OnCameraPropertyChangeDelta(3f, CenterPoint());
				}
				else if (_keys.Key('3') || _keys.Key(99))
				{
					OnCameraPropertyChangeDelta(-3f, CenterPoint());
				}
				else if (_keys.Key('4') || _keys.Key(100))
				{
					Zoom = 0f;
				}
				else if (_keys.Key('5') || _keys.Key(101) || _keys.Key('C'))
				{
					Center = GeoCursor;
				}
				else if (_keys.Key('6') || _keys.Key(102))
				{
					Zoom = -1f;
				}
				else if (_keys.Key('Q'))
				{
					RequestRenderLoop(eRenderLoopFlags.QRefresh);
				}
				else if (_keys.Key(32))
				{
					if (QvxApp.MyLocationManager.IsActive) { QvxApp.MyLocationManager.CenterLocatonCommand.Execute(); }
				}
				else if (_keys.Key('N'))
				{
					OnCameraPropertyChangeCoord(CameraProperty.ResetNorth);
				}
				else if (_keys.Key(27))
				{
					// The key is passed to DrawInMap as a mouse key flag. The globe textures are
					// refreshed only when it reports no redraw.
					_mouse.keys[27] = true;
					bool redraw = await DrawInMap.ProcessMouse(_mouse, null);
					if (!redraw)
					{
						_globe.UpdateTextures();
					}
				}
			}

			// Clearing every flag means each command runs once per press.
			for (int j = 0; j < _keys.keys.Length; j++)
			{
				if (_keys.keys[j])
				{
					_keys.keys[j] = false;
				}
			}

		}
	}
}
