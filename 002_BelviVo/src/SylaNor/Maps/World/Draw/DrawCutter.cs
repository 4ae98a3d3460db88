/*
 * A map tool that shortens a route at a point picked on the map. CanWorkOn remembers the first
 * object in the list. When the mouse is released over a point and that object is a route, the
 * route is shortened at the point's coordinate, its start instruction is reset, and it is saved
 * and recalculated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Maps;
using BelviVo;

namespace SylaNor.Maps.World.Draw
  {
  public class DrawCutter : IDrawInMap
    {
    DrawManager _dm;

    public string CursorName
      {
      get; private set;
      }

    public char KeyForActivation => '\0';

    public bool CanUsePoint => true;

    public bool IsActive { get; set; }

    public string UsePointCommandLabel => Local.Translation.Get("!28963,Shorten it");

    public DrawCutter(DrawManager dm)
      {
      _dm = dm;
      }

    IMarkEx o;

    public bool CanWorkOn(List<IMarkEx> l)
      {
      // An empty list gives null, so the tool reports that it cannot work.
      o = l.FirstOrDefault();
      return o!=null;
      }
    public async Task<bool> HandleMouseAsync(CurrentMouseKeysStatus mouse, Coordinate loc, List<IMarkEx> quelle, Rubberband rb, Magnet magnet)
      {
      if (mouse.state == eMouseStatus.UpOverPoint)
        {
        if (o is RouteEx r)
          {
          LanraVia.Geo.TrackProzessor.ShortenRouteOnMap(r, DbExtensions.Coordinate((IMarkEx)mouse.overRef));
          r.SetStartInstruction();
          QvxApp.CommandManager.SaveMarkEx(r);
          await QvxApp.CommandManager.CalculateRouteAsync(r, _dm.ReportProgress, true);
          }
        // Any release over a point counts as handled, even when the remembered object is not a
        // route.
        return true;
        }

      return false;
      }
    public async Task StartAsync(List<IMarkEx> l, Rubberband rb, Magnet magnet, Coordinate c)
      {
      // There is nothing to prepare before the tool starts.
      await Task.Delay(0);
      }
    }
  }
