/*
 * Renders a map item's DEM data as shaded-relief Mercator tiles. Init builds a DemTileCreator from
 * the mark's MapItem, installs it as the tile loader and exposes its DEM reader. Init must run
 * before ApplyChange, which uses that creator.
 */
using LanraVia;
using LanraVia.Db;
using LanraVia.Dems;
using SylaNor.Maps.Dems;
using SkiaSharp;
using System;

namespace SylaNor.Maps.Source
{
  /// <summary>
  /// This is used exclusively to render dems with shaded relief effect.
  /// </summary>
  public partial class DemShadingLayer : MercatorTileMapSource
  {
    int _flags;
    DemTileCreator _manager = null;
    IDemReader _demReader = null;

    public override void Init(IMarkEx mark, IMapControlQvx1 c, ReportProgressDelegate reportProgress)
    {
      // Requires mark.Mark to be a MapItem; otherwise item is null and reading Flags throws.
      var item = mark.Mark as MapItem;
      _reportProgress = reportProgress;
      _flags = item.Flags;
      _manager = new DemTileCreator(item, _reportProgress);
      Setloader(_manager);
      DemReader = _manager._demReader;
      base.Init(mark, c, reportProgress);
    }

    public IDemReader DemReader
    {
      get
      {
        return _demReader;
      }

      private set
      {
        _demReader = value;
      }
    }


    public override void ApplyChange(IMarkEx it, WhatsChanging whatsChanging)
    {
      // Only a newly created mark refreshes the creator's map info; every other change goes
      // straight to the base class.
      if (whatsChanging == WhatsChanging.MarkCreated) _manager.SetMapInfo(it.Mark as MapItem, whatsChanging);
      base.ApplyChange(it, whatsChanging);
    }
  }
}
