/*
 * Shows and edits the coordinate, altitude and per-type flags of the point marks in a details
 * selection. The constructor builds one table of editors, and every edit event calls back into the
 * shared details control to save. Refresh fills each editor from the distinct values across the
 * whole selection. SaveChanges writes the editor values back to each selected mark and raises the
 * change level to point geometries when something actually changed. Which checkbox row exists is
 * fixed by the selection's datatype when the control is built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Localization;
using SylaNor.Maps.Dems;

namespace BelviVo.UI.Xplorer
{
    public class MoreInfoPoint : MoreInfoNone
    {
        private LabelCoordinatebox _txtCoordinate;
        private LabelTextbox _txtAlt;
        private LabelCheckbox _fp;
        private LabelCheckbox _garminShp;
        private LabelCheckbox _syncGeoJpg;
        /// <summary>
        /// Holds the selection that Refresh reads and SaveChanges writes; every edit handler saves
        /// through it.
        /// </summary>
        private DetailsControl _details;
        private DateTimePicker _timePicker;

        public MoreInfoPoint(DetailsControl details)
        {
            _details = details;

            TableLayout tl = new TableLayout
            {
                Padding = 0,
                Spacing = new Size(3, 3)
            };

            _txtCoordinate = new LabelCoordinatebox(AppResources.TextCoordinate, "", 80, 170, true);
            _txtCoordinate.OnNewValue += (s) =>
            {
                // Coordinate and altitude edits pass false as the second Save argument, while the
                // checkbox edits pass true.
                _details.Save(true, false);
            };
            tl.Rows.Add(_txtCoordinate);

            // Only one of _fp and _garminShp is ever created, and only for trackpoint or
            // routepoint selections. Other datatypes get neither, and the later null checks depend
            // on that.
            if (_details._selection.Datatype == EnumsConsts.eDatatypes.Trackpoints)
            {
                _fp = new LabelCheckbox(Wj.SJ0.Q903(146376), 80, false);
                _fp.OnNewValue += (c) =>
                {
                    _details.Save(true, true);
                };
                tl.Rows.Add(_fp);
            }
            else if (_details._selection.Datatype == EnumsConsts.eDatatypes.Routepoints)
            {
                _garminShp = new LabelCheckbox(Wj.SJ0.Q903(146400), 80, false);
                _garminShp.OnNewValue += (c) =>
                {
                    _details.Save(true, true);
                };
                tl.Rows.Add(_garminShp);
            }

            var elevationonlineButton = new GetElevationButton();
            elevationonlineButton.OnGetElevationsClicked +=  async (s, e) =>
            {
                // Refresh runs before Save so that the editors show the fetched altitudes before
                // the save is triggered.
                if (await elevationonlineButton.GetElevations(_details._selection))
                {
                    Refresh();
                    _details.Save(true, true);
                }
            };

            _txtAlt = new LabelTextbox(AppResources.ParameterAlt, "", 80, 70, false, true, string.Empty);
            _txtAlt.OnNewValue += (s) =>
            {
                _details.Save(true, false);
            };
            tl.Rows.Add(StandardLayouts.CenterVertical(_txtAlt, elevationonlineButton));
            
            _syncGeoJpg = new LabelCheckbox(Wj.SJ0.Q903(146432), 80, false);
            // Starts hidden; Refresh shows it only when the selection has JPG links.
            _syncGeoJpg.Visible = false;
            _syncGeoJpg.ToolTip = "";
            _syncGeoJpg.OnNewValue += (c) =>
            {
                _details.Save(true, true);
            };
            tl.Rows.Add(_syncGeoJpg);

            Content = tl;
        }

        public override void Refresh()
        {
            // Distinct collapses equal values. For example, three points at 100, 100 and 120 m
            // give two altitude strings, and one string means the whole selection agrees.
            List<string> asStr = _details._selection.Select(s => Coordinatesystems.ToStringCoo((s.Mark as IMarkPoint).Coordinate)).Distinct().ToList();
            List<string> aAltStr = _details._selection.Select(s => Units.ToStringAlt((s.Mark as IMarkPoint).Alt, false, false)).Distinct().ToList();            
            _txtCoordinate.SetValue(asStr);
            _txtAlt.SetValue(aAltStr);
            
            if (_fp != null)
            {
                // The type test makes any mark that is not a Trackpoint count as false instead of
                // throwing.
                List<bool> aFp = _details._selection.Select(s => (s.Mark is Trackpoint t && t.Fp)).Distinct().ToList();
                _fp.SetValue(aFp);
            }
            else if (_garminShp != null)
            {
                List<bool> aGarmin = _details._selection.Select(s => (s.Mark is RouteWaypoint wp && wp.IsIntermediatePoint)).Distinct().ToList();
                _garminShp.SetValue(aGarmin);
            }

            if (_details._selection.HasJpgLinks)
            {
                _syncGeoJpg.Visible = true;
                List<bool> aShallBeJpg = _details._selection.Select(s => HelperX.IsFlagSet(s.Mark.Flags, 8192)).Distinct().ToList();
                _syncGeoJpg.SetValue(aShallBeJpg);
            }
            else
            {
                _syncGeoJpg.Visible = false;
            }
        }

        /// <summary>
        /// The same editor value is applied to every selected mark. wc is only ever raised to
        /// GeometriesPoints, so it keeps its incoming value when nothing changes.
        /// </summary>
        public override void SaveChanges(ref WhatsChanging wc)
        {                                
            for (int i = 0; i < _details._selection.Count; i++)
            {
                IMarkPoint o2 = _details._selection[i].Mark as IMarkPoint;
                Coordinate c = null;

                // HasValue guards each field, so editors the user did not set leave the marks
                // untouched.
                if (_txtCoordinate.HasValue)
                {
                    c = null;
                    if (Coordinatesystems.TryParse(_txtCoordinate.Text, ref c))
                    {
                        // The coordinate is only written when the parsed value differs beyond the
                        // closeness tolerance, so re-saving displayed text does not trigger a
                        // geometry change.
                        if (!Coordinate.IsCoordinatesClose(c, o2.Coordinate, 0.000001, 1d))
                        {                                                                                      
                            o2.Lat = c.Latitude;
                            o2.Lon = c.Longitude;
                            wc = WhatsChanging.GeometriesPoints;
                        }
                    }
                    else if (string.IsNullOrEmpty(_txtCoordinate.Text))
                    {
                        o2.Lat = 0;
                        o2.Lon = 0;
                        wc = WhatsChanging.GeometriesPoints;
                    }
                }

                if (_txtAlt.HasValue)
                {
                    double alt = 0;
                    // Altitude is compared exactly; an empty box sets it to 0, and unparseable
                    // text is ignored.
                    if (Units.ParseAlt(_txtAlt.Text, out alt))
                    {
                        if (o2.Alt != alt)
                        {
                            (_details._selection[i].Mark as IMarkPoint).Alt = alt;
                            wc = WhatsChanging.GeometriesPoints;
                        }
                    }
                    else if (string.IsNullOrEmpty(_txtAlt.Text))
                    {
                        o2.Alt = 0;
                        wc = WhatsChanging.GeometriesPoints;
                    }
                }

                if (_fp != null)
                {
                    if (_fp.HasValue)
                    {
                        // The cast relies on _fp existing only for trackpoint selections, so every
                        // mark here is expected to be a Trackpoint.
                        bool prev = (_details._selection[i].Mark as Trackpoint).Fp;
                        if (prev != _fp.Value.Value)
                        {
                            (_details._selection[i].Mark as Trackpoint).Fp = _fp.Value.Value;
                            wc = WhatsChanging.GeometriesPoints;
                        }
                    }
                }
                else if (_garminShp != null && _garminShp.HasValue)
                {
                    bool prev = (_details._selection[i].Mark as RouteWaypoint).IsIntermediatePoint;
                    if (prev != _garminShp.Value.Value)
                    {
                        (_details._selection[i].Mark as RouteWaypoint).IsIntermediatePoint = _garminShp.Value.Value;
                        wc = WhatsChanging.GeometriesPoints;
                    }
                }

                // A hidden checkbox is skipped, so flag bit 8192 is only touched when the
                // selection has JPG links.
                if (_syncGeoJpg.Visible && _syncGeoJpg.HasValue)
                {
                    var o = _details._selection[i].Mark;
                    int flags = o.Flags;
                    if (HelperX.IsFlagSet(flags, 8192) != _syncGeoJpg.Value.Value)
                    {
                        HelperX.FlagSet(ref flags, 8192, _syncGeoJpg.Value.Value);
                        o.Flags = flags;

                        // Clearing the bit still writes Flags, but only setting it raises wc.
                        if (_syncGeoJpg.Value.Value)
                            wc = WhatsChanging.GeometriesPoints;
                    }
                }
            }          
        }
    }

}
