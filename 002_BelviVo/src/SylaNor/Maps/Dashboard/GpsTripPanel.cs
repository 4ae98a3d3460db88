/*
 * Shows a dashboard text panel with the distance and elapsed time of the trip marked on a track.
 * SetData takes a TrackEx, reads its Mark, and writes both values as the panel's text.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

#pragma warning disable IDE0130 // Namespace entspricht nicht der Ordnerstruktur
namespace SylaNor.Maps.Dashboard
#pragma warning restore IDE0130 // Namespace entspricht nicht der Ordnerstruktur
{
    public class GpsTripPanel : DashTextPanel
    {
        public GpsTripPanel()
        {
            Allign = PanelAllign.Top | PanelAllign.DynamicWidth | PanelAllign.DynamicHeight;
            ElementInfos = DashElementInfos.Trip;


            X = 0;
            Y = 300;
            Width = 300;
            Height = 45;
            SetText("-"); // das ist wichtig, damit sich nicht die Höhe auf 0 ändert bei einem neuen Text, und der Renderer das erste Mal anzeigt
            FontSize = 20;
            _backColor = new Wj.H3X<byte>(0, 0, 0, 140);
            _foreColor = Wj.H3X<byte>.bPs();

            TopOffset = 300;
        }

        public override DashElement Element => DashElement.GpsTrip;

        /// <summary>
        /// Built once and returned by AvailableInfos, so every call gets the same list instance.
        /// </summary>
        readonly List<DashElementInfos> euz = [DashElementInfos.Trip];

        public override List<DashElementInfos> AvailableInfos => euz; 
        string textc = "";
        string texts = "";

        public override async Task SetData(params object[] parameter)
        {
            // Any other first argument returns early and leaves the current text as it is.
            if (!(parameter[0] is LanraVia.Db.TrackEx track))
            {
                return;
            }
            // If Mark is missing or not a Track, the text is left unchanged.
            var mark = track.Mark as LanraVia.Db.Track;
            if (null != mark)
            {
                // Elapsed time runs from the mark's Datetime to now; a mark set 90 seconds ago
                // gives l_seconds = 90.
                var time = DateTime.UtcNow - mark.Datetime;
                var l_seconds = time.TotalSeconds;
                var t = $"{LanraVia.Geo.Units.ToStringDist(mark.LengthMeters, false, false, false, false)}, {LanraVia.Geo.Units.ToStringDuration(l_seconds, true)}";
                SetText(t);
            }
        }

    }
}
