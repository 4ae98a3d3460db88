/*
 * Shows the contents of a file named by a map mark as a vector layer: Init registers a way
 * renderer and an icon renderer and starts reading in the background. Reading accepts only four
 * extensions, downloads web sources into the downloads folder, and for one extension first fetches
 * a page and extracts the real file link from it. The downloaded file is then imported three
 * times, once each for waypoints, tracks and routes, and UpdateRenderers hands the results to the
 * two renderers. HitTest then looks up tracks in the filled lists.
 */
namespace SylaNor.Maps.Source
{
  using LanraVia;
  using LanraVia.Db;
  using LanraVia.Db.Style;
  using LanraVia.Files;
  using LanraVia.Geo;
  using LanraVia.Qmv;
  using SylaNor.Maps.World;
  using BelviVo;
  using BelviVo.Import;
  using System.IO;
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Threading.Tasks;

  public class KmlGpxLayer : VectorMapSource
  {
    WaysRenderer _renderer;
    MapmarksRendererWorld _iconRenderer;

    /// <summary>
    /// The three lists start empty, so hit tests and rendering work before loading finishes; each
    /// is replaced whole by a successful import.
    /// </summary>
    List<IMarkEx> _wps = new List<IMarkEx>();
    List<IMarkEx> _tracks = new List<IMarkEx>();
    List<IMarkEx> _routes = new List<IMarkEx>();

    public override int DrawOrder { get { return 1000; } }

    public override void Init(IMarkEx me, IMapControlQvx1 map, ReportProgressDelegate reportProgress)
    {
      MinLevel = 0;
      MaxLevel = 32;
      _renderer = new WaysRenderer(map);
      RenderObjectsWorld.Add(_renderer);
      _iconRenderer = new MapmarksRendererWorld(map, me.Mark.Name);
      RenderObjectsWorld.Add(_iconRenderer);
      // The renderers are added to RenderObjectsWorld before the base Init runs.
      base.Init(me, map, reportProgress);
      // Init does not wait for loading; errors in the background read are caught and shown there.
      Task.Run(PrepareAsync);
    }

    async Task PrepareAsync()
    {
      await ReadFileAsync();
    }


    public override async Task HitTest(object parameter, List<IMarkEx> hits)
    {
      // An area parameter is tested against tracks only; the first track hit is added and the
      // search stops.
      if (parameter is LocationArea pArea)
      {
        foreach (var track in _tracks)
        {
          if (pArea.IsIntersecting(track.BoundingBox))
          {
            // The tolerance is a fifth of the area width, so a 50-unit-wide area accepts points
            // within 10 units of its center.
            if (((Segments)track.Track).HitPoint(pArea.Center, pArea.Width / 5d) >= 0)
            {
              hits.Add(track);
              return;
            }
          }
        }
      }
      else if (MapSourceExtensions.IsHit(this, parameter))
      {
        hits.Add(MarkEx);
      }
    }


    async Task ReadFileAsync()
    {
      try
      {
        try
        {
          // Sources with any other extension are ignored and nothing is loaded.
          if (!Filetypes.MatchExtension(MarkEx.Mark.Source, new string[] { Wj.SJ0.Q903(152680), Wj.SJ0.Q903(152690), Wj.SJ0.Q903(152660), Wj.SJ0.Q903(177138) }))
            return;
          string filename = "";
          if (Extensions.IsWebUrl(MarkEx.Mark.Source))
          {
            if (MarkEx.Mark.Source == Wj.SJ0.Q903(154778))
              MarkEx.Mark.Source = Wj.SJ0.Q903(177148);
            string url = MarkEx.Mark.Source;
            // For this extension the source is a page, not the file; the URL is cleared and set
            // again only if a link is found in the page.
            if (url.Extension() == Wj.SJ0.Q903(143416))
            {
              url = "";
              var result = await HelperWeb.DownloadAsyncResult(MarkEx.Mark.Source, HelperWeb.eWhat.Nop);
              if (result.IsOk)
              {
                string fileSource = result.ResultAsString;
                if (fileSource.ContainsCaseInvariant(Wj.SJ0.Q903(177302)))
                {
                  string[] tmp = fileSource.Split(new char[] { '\n' });
                  var l = tmp.FirstOrDefault(x => x.Contains(Wj.SJ0.Q903(152948)) || x.Contains(Wj.SJ0.Q903(144928)) || x.Contains(Wj.SJ0.Q903(136020)));
                  if (!string.IsNullOrEmpty(l))
                  {
                    // Example: marker found at 10 gives start 13; a closing marker at 40 gives a
                    // 27-character link.
                    int start = l.IndexOf(Wj.SJ0.Q903(177372)) + 3;
                    int end = l.IndexOf(Wj.SJ0.Q903(308), start);
                    if (start > 1 && end > start)
                      url = l.Substring(start, end - start);
                  }
                }
              }
            }
            if (!string.IsNullOrEmpty(url))
            {
              // Only the last path segment is kept, so the file name cannot point outside the
              // downloads folder.
              string name = System.IO.Path.GetFileName(url.Split('/').Last());
              filename = System.IO.Path.Combine(QvxApp.DownloadsDir, name);
              // A file already present is reused and not downloaded again.
              if (name.Length > 0 && name != "." && name != ".." && !File.Exists(filename))
              {
                bool ok;
                using (FileStream fs = File.Create(filename))
                {
                  ok = await HelperWeb.DownloadFile(url, fs, null, false);
                }
                // A failed or broken-off download leaves no file behind to be reused.
                if (!ok)
                  File.Delete(filename);
              }
            }
          }
          if (File.Exists(filename))
          {
            var importer = new ImportManager(_reportProgress);
            // One importer is reused; a failed import leaves that list as it was.
            if (await importer.Import(filename, EnumsConsts.eDatatypes.wpt, null, null, true))
            {
              _wps = importer.ImportedMarks;
            }
            if (await importer.Import(filename, EnumsConsts.eDatatypes.trk, null, null, true))
            {
              _tracks = importer.ImportedMarks;
            }
            if (await importer.Import(filename, EnumsConsts.eDatatypes.rte, null, null, true))
            {
              _routes = importer.ImportedMarks;
            }
            UpdateRenderers();
            var mark = MarkEx.Mark;
            mark.Info = mark.Info + Wj.SJ0.Q903(6586) + filename;
          }
        }
        catch (Exception e)
        {
          Helper.ShowErrorMessage(e, false, null);
        }
      }
      finally
      {
        // Runs on every exit, including early return and error, clearing the progress report.
        _reportProgress("", eReportStatus.Log, 0);
      }
    }
    void UpdateRenderers()
    {
      _renderer.Iyi();

      LocationArea start = new LocationArea();

      foreach (IMarkEx track in _tracks)
      {
        start.Join(track.BoundingBox);
        if (track.Mark.RenderInnerColor())
          _renderer.AddWay((Segments)track.Track, track.Mark.ToInnerLineStyle(1f), 1f, 0L);
      }

      // Each route item is cast to RouteEx, so any other mark type here throws.
      foreach (RouteEx item in _routes)
      {
        var xrouteEx = item;
        start.Join(xrouteEx.BoundingBox);
        if (xrouteEx.Mark.RenderInnerColor())
        {
          SingleStyle singleStyle = (SingleStyle)xrouteEx.Mark.ToInnerLineStyle(1f);
          _renderer.AddWay(xrouteEx.Track, singleStyle, 1f, 0L);
        }
        // Route waypoints are wrapped with their route and shown as icons whether or not the route
        // line itself is drawn.
        _iconRenderer.AddMarks(xrouteEx.RWPs.Select(r => new RouteWaypointEx(r, xrouteEx)).ToArray());
      }

      foreach (IMarkEx wp in _wps)
        start.Join(wp.BoundingBox);

      _iconRenderer.AddMarks(_wps.ToArray());
      _renderer.MarkAllInView();

    }
  }
}
