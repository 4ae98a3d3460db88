/*
 * Wraps a vector map as a map source, holding the map, a POI layer and a render theme wrapper that
 * all work from the same mark. Bp9 builds the theme wrapper from every style in the map, and
 * ApplyChange and UpdateRenderTheme rely on it, so Bp9 needs to run before them. UpdateRenderTheme
 * reloads the theme only when its name changes, creates the mark's POI source once, and rebuilds
 * the list of allowed POI style ids that KpQ checks. HitTest reports this map for a point inside
 * its bounds; for an area it asks the POI layer and, in expert edit mode, adds nearby vector lines
 * as POI hits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Portal;
using LanraVia.Pois;
using LanraVia.Qmv;
using BelviVo;
using SylaNor.Maps.Source;
using SylaNor.Maps.World;

namespace SylaNor.Maps.Source
{
    public class QmvReaderChild : VectorMapSource
    {
        #region props
        /// <summary>
        /// Name of the theme last loaded, compared in UpdateRenderTheme so the theme is loaded only
        /// when the configured name differs.
        /// </summary>
        string _renderThemeName;

        private MapItem _map;

        private RenderThemeEx _renderThemeEx;

        internal RenderThemeEx RenderThemeEx
        {
            get { return _renderThemeEx; }
            private set { _renderThemeEx = value; }
        }

        private LanraVia.Qmv.VectorMap _vecMap;
        internal VectorMap VecMap
        {
            get => _vecMap;
            private set
            {
                _vecMap = value;
            }
        }

        /// <summary>
        /// Read from whichever map item ApplyChange assigned last, so it follows mark changes.
        /// </summary>
        internal VecmapSettings VecmapSettings => _map.Vecmapsettings;

        private float _z;

        internal float Z
        {
            get => _z;
            set
            {
                _z = value;
            }
        }

        /// <summary>
        /// First() throws if the POI layer has no world render objects.
        /// </summary>
        internal IRenderObject RenderObject => PoisLayer.RenderObjectsWorld.First();

        private QmvPoisLayer _poisLayer;

        internal QmvPoisLayer PoisLayer
        {
            get => _poisLayer;
            private set
            {
                _poisLayer = value;
            }
        }


        /// <summary>
        /// Null means KpQ passes every style; otherwise it holds the allowed style ids, which can
        /// repeat when several categories share a style.
        /// </summary>
        private List<int> _poiStyleIds;
        #endregion

        #region ctor

        /// <summary>
        ///     ctor
        /// </summary>
        /// <param name="vecMap"></param>
        /// <param name="markEx"></param>
        /// <param name="mapControl"></param>
        public QmvReaderChild(VectorMap vecMap, IMarkEx markEx, IMapControlQvx1 mapControl)
        {
            // MarkEx is set first because both the POI layer and _map are built from it.
            MarkEx = markEx;
            PoisLayer = new QmvPoisLayer(vecMap, MarkEx, mapControl);
            _map = MarkEx.Mark as MapItem;
            VecMap = vecMap;
        }
        #endregion

        #region Methods


        public void Bp9()
        {
            var styles = VecMap.GetAllStyles();    
            RenderThemeEx = new RenderThemeEx(styles);
            UpdateRenderTheme();
        }

        #region dispose
        
        public override void Dispose()
        {
            // The cast compares the bare reference, bypassing any overloaded ==; VecMap is nulled
            // so a second Dispose skips disposal.
            if ((object)VecMap != null)
            {
                VecMap.Dispose();
                VecMap = null;
            }
        }
        #endregion


        public override bool Contains(IMarkEx markEx)
        {
            return MarkEx.IsSame(markEx);
        }

        public override void ApplyChange(IMarkEx markEx, WhatsChanging whatsChanged)
        {
            MarkEx = markEx;
            _map = MarkEx.Mark as MapItem;
            // Visibility is derived from the new mark's hidden flag on every change.
            Visible = !MarkEx.Hidden;

            if (whatsChanged == WhatsChanging.VectorMapItem)
            {
                // Clearing the cached name makes UpdateRenderTheme reload the theme for any
                // non-empty configured theme name.
                _renderThemeName = "";
            }

            // The theme is refreshed before the POI layer gets the change, so the layer already
            // holds the current theme wrapper.
            UpdateRenderTheme();

            this.PoisLayer.ApplyChange(markEx, whatsChanged);
        }

        private void UpdateRenderTheme()
        {
            
            var themeName = _map.Vecmapsettings.RenderTheme;
            if (_renderThemeName != themeName)
            {
                var renderTheme = VecMap.GetRenderTheme(themeName, true);
                _renderThemeName = themeName;

                RenderThemeEx.SetRenderTheme(renderTheme, null);
            }
            // The wrapper is passed to the POI layer on every call, whether or not the theme was
            // reloaded.
            this.PoisLayer.SET_RenderThemeEx(RenderThemeEx);


            // The POI source is created lazily once per mark from the current map and theme, then
            // reused.
            if (((MapEx)this.MarkEx).PoiSource == null)
            {
                ((MapEx)this.MarkEx).PoiSource =
                    LanraVia.Db.PoiManager.Create(this._map, this.RenderThemeEx, null);
            }

            List<LanraVia.Portal.Category> categories = ((MapEx)this.MarkEx).VisiblePoiCategories;

            // A category keyed with the name of PoiGroup.visible switches filtering off: the list
            // is set to null and KpQ accepts every style.
            LanraVia.Portal.Category cat = categories.FirstOrDefault(c => c.Key == LanraVia.Qmv.PoiGroup.visible.ToString());
            if (cat != null)
            {
                _poiStyleIds = null;
                return;
            }

            // Otherwise the filter is the union of style ids from each visible category; an empty
            // category list leaves it empty, so KpQ rejects every style.
            _poiStyleIds = new List<int>();

            foreach (LanraVia.Portal.Category thisCategory in categories)
            {
                foreach (int styleId in
                    VecMap.GetStylePoiFilter(thisCategory,
                        ((MapEx)this.MarkEx).PoiSource))

                {
                    _poiStyleIds.Add(styleId);
                }
            }
        }
        /// <summary>
        /// With a filter of [3, 7], KpQ(7) is true and KpQ(5) is false; with no filter every id is
        /// true.
        /// </summary>
        public bool KpQ(int styleId)
        {
            if (_poiStyleIds == null)
            {
                return true; 
            }
            return _poiStyleIds.Contains(styleId);
        }

        public override async Task HitTest(object parameter, List<IMarkEx> hits)
        {
            // Any exception is swallowed, and hits keeps whatever was added before the failure.
            try
            {
                if (parameter is Coordinate coordinate)
                {
                    // A point hit adds this map's own mark when the point lies inside the bounding
                    // box with zero tolerance.
                    if (Boundingbox.IsPointIn(coordinate, 0d))
                        hits.Add(MarkEx);
                }
                else if (parameter is LocationArea area)
                {
                    // now call the pois layer for any pois that are there
                    var poisLayer = this.PoisLayer;
                    if (poisLayer == null)
                        return;

                    await poisLayer.HitTest(parameter, hits);

                    if (((BelviVo.Settings.Settings)QvxApp.Settings).Maps.QmvExpertEditMode)
                    {
                        Coordinate c = area.Center;

                        // Half the area's height is passed as the search distance for nearby
                        // lines.
                        double dceHeightInPixel = area.Height / 2d;
                        // The search zoom is the control level plus the map's zoom offset, e.g.
                        // level 14 with offset -1 gives 13.
                        double z = _mapControl.Level+_map.Vecmapsettings.ZoomOffset;

                        // get the vector lines closest to the pointer hit location
                        var el = 
                            await this.VecMap.GetCloseLinesAsync(c.Latitude,
                                c.Longitude, z, dceHeightInPixel, null);
                        // At most the first five lines returned are considered.
                        var v =el.Take(5);

                        using (var enumerator = v.GetEnumerator())
                        {
                            while (enumerator.MoveNext())
                            {
                                var current = enumerator.Current;

                                var style = this.RenderThemeEx.GetStyleRender(current);
                                // Lines drawn with area styles or unknown styles are not reported.
                                if (style.HasAreas || style.Unknown)
                                    continue;

                                var styleTags = this.VecMap.GetStyle(current.StyleId);
                                if (styleTags == null)
                                    continue;

                                // Only leading and trailing commas are trimmed, e.g. ",a,b,"
                                // becomes "a,b".
                                string tags = styleTags.Tags.Trim(new[] { ',' });
                                string label = QmvHelper.BuildNameFromLabel(current, "");
                                string info = label;
                                // Tags are added to the popup info only when the tag mapping
                                // allows it, but they are always added to the label.
                                if (TagMappingEx.CheckTagShowInPopup(tags))
                                {
                                    LanraVia.HelperX.AddToString(ref info,
                                        Wj.SJ0.Q903(8200), tags);
                                }
                                LanraVia.HelperX.AddToString(ref label,
                                    Wj.SJ0.Q903(8966), tags);

                                // Lines that still have no label after tags are appended are
                                // skipped.
                                if (String.IsNullOrEmpty(label))
                                    continue;

                                // The info text is combined with a link to the line's item.
                                info = string.Format(Wj.SJ0.Q903(178130), info,
                                    LanraVia.HelperX.HtmlLink(this.VecMap.GetUrlItem(current), null, false));

                                var waypoint = new LanraVia.Db.Waypoint()
                                {
                                    Name = label,
                                    Info = info,
                                    Coordinate = area.Center
                                };
                                var poi = new LanraVia.Db.PoiMarkEx(waypoint, null);

                                // A line is skipped if any existing hit has the same name, so
                                // lines with identical labels produce one hit.
                                if (hits.Find(h => h.Mark.Name == waypoint.Name) !=
                                    null)
                                    continue;

                                hits.Add(poi);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion
    }
}
