/*
 * Declares a tile overlay that exposes its tile size, zoom bounds and collection of tile jobs as
 * read-only properties, plus a hill-shading switch, and a per-tile job record. Each job carries an
 * area, an image, loaded and busy flags, and a cancellation source.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using OpenTK.Graphics.OpenGL;
using LanraVia;
using OpenTK;
using Newtonsoft.Json;
using OpenTK.Graphics;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Qmv;
using System.Net.WebSockets;
using System.Windows.Forms;

using System.Drawing;
using System.Drawing.Drawing2D;


using System.Windows.Controls;
using System.Runtime.CompilerServices;
using SkiaSharp;


using Wj;




namespace Galtevio 
{
public class TileOverlay : TOESOverlay, IDisposable
{
    /// <summary>
    /// These readonly fields can be assigned only at declaration or in a constructor, so the values
    /// the properties below return are fixed for each instance.
    /// </summary>
    private readonly int TILE_SIZE;
    private readonly int MIN_ZOOM;
    private readonly int MAX_ZOOM;
    private readonly ICollection<TileJob> tileSources;
    private bool ShowHillShading = false;

    public TileOverlay()
    {
    }


    public int TileSize { get { return TILE_SIZE; } }
    public int MinZoom { get { return MIN_ZOOM; } }
    public int MaxZoom { get { return MAX_ZOOM; } }
    public ICollection<TileJob> TileSources { get { return tileSources; } }
    /// <summary>
    /// Get3D reads and writes ShowHillShading, which starts out false.
    /// </summary>
    public bool Get3D { get { return ShowHillShading; } set { ShowHillShading = value; } }

    public void Dispose()
    {
    }

    public async Task DoJob(TileJob job)
    {
    }

    public ABj GetCachedTreeTile(string key)
    {
        return null;
    }

    public void NotifyMapChanged()
    {
    }

    public void ResetAll()
    {
    }

    public void SetTileAreas(Dictionary<string,LocationArea> tileAreas)
    {
    }


} // class




/// <summary>
/// Holds the state of a single tile: its area, its image once one is set, and flags for whether it
/// is loaded or busy.
/// </summary>
public class TileJob 
{


    public LocationArea TileArea { get; set; }
    public ABj Image { get; set; }
    public bool Loaded { get; set; }
    public bool Busy { get; set; }
    /// <summary>
    /// A CancellationTokenSource is IDisposable, so whichever code creates and assigns one is
    /// responsible for disposing it.
    /// </summary>
    public System.Threading.CancellationTokenSource Cancelsrc { get; set; }


} // class


} // namespace
