using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using LanraVia.Maps;
using MetadataExtractor;

namespace LanraVia.Db
{
    public partial class Selection
    {
        /// <summary>
        /// Where the records were dropped onto a map; null when they were not.
        /// </summary>
        public CurrentMouseKeysStatus DropPointInMap { get; set; }

        /// <summary>
        /// The maps of the records in the order of their layers, each as a selection.
        /// </summary>
        public List<Selection> MapsByLayer => this.Where(m => m is MapEx).OrderBy(m => m.Mark.Layer).Select(m => new Selection(m) { Creator = Creator }).ToList();

        /// <summary>
        /// Internal layers (grid, day and night...) without a name get the name of their layer,
        /// the part of their source after the colon, so their details can show them.
        /// </summary>
        public void PrepareInternalLayer()
        {
            foreach (var map in this.Select(m => m.Mark).OfType<MapItem>().Where(m => m.IsInternalMap && string.IsNullOrEmpty(m.Name) && m.Source != null))
                map.Name = map.Source.Substring(map.Source.IndexOf(':') + 1);
        }

        /// <summary>
        /// Joins the tracks of the selection into the first of them, and the routes into the first
        /// route, in the order of their start times; the joined records are written.
        /// </summary>
        public async Task CombineDataItem(XDisplay a_order)
        {
            var tracks = this.OfType<TrackEx>().OrderBy(t => t.Points.FirstOrDefault()?.Datetime ?? DateTime.MaxValue).ToList();
            if (tracks.Count > 1)
            {
                foreach (var track in tracks.Skip(1))
                {
                    var points = track.Points.Select(p => p.Clone).ToList();
                    if (points.Count > 0)
                        points[0].Fp = true;
                    tracks[0].Points.AddRange(points);
                }
                tracks[0].ClearSegments();
                await tracks[0].Save(true);
            }
            var routes = this.OfType<RouteEx>().OrderBy(r => r.Mark.Datetime).ToList();
            if (routes.Count > 1)
            {
                routes[0].RWPs = routes.SelectMany(r => r.RWPs.Select(p => p.Clone)).ToList();
                routes[0].NeedRecalc = true;
                await routes[0].Save(true);
            }
        }

        /// <summary>
        /// Reads the EXIF of the photos that have none from their files (a line "directory: tag =
        /// value" for each tag).
        /// </summary>
        public void MakeSureExif()
        {
            foreach (var photo in this.Select(m => m.Mark).OfType<Photo>().Where(p => string.IsNullOrEmpty(p.Exif) && File.Exists(p.PathFile)))
            {
                try
                {
                    photo.Exif = string.Join(Environment.NewLine, ImageMetadataReader.ReadMetadata(photo.PathFile)
                        .SelectMany(d => d.Tags.Select(t => d.Name + ": " + t.Name + " = " + t.Description)));
                }
                catch (ImageProcessingException)
                {
                }
            }
        }
    }
}
