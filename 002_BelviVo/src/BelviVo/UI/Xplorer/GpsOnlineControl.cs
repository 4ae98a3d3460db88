/*
 * Shows live status text for the GPS provider of the first selected mark in one textbox. Once the
 * tab is loaded, Refresh moves the event handlers from any previous provider to the selected one.
 * Each location, status or raw-data event stores its value in a field and rebuilds the whole text.
 * LazyUnLoad removes the handlers so events stop updating the unloaded tab.
 */
using Eto.Drawing;
using Eto.Forms;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Gps;
using System.Collections.Generic;
using System.Xml.Schema;

namespace BelviVo.UI.Xplorer
{
    public partial class GpsOnlineControl : LazyTabPage, IDetails
    {

        LabelTextbox _txtInfo;
        DetailsControl _details;
        CheckBox _setAsDefault;

        /// <summary>
        /// Provider whose events are subscribed; Refresh replaces it only after StopGps detaches
        /// the old one.
        /// </summary>
        IGpsDataProvider _gps;
        /// <summary>
        /// Last location and raw message are kept between events, so each rebuild shows both even
        /// when only one changed.
        /// </summary>
        string _loc;
        string _raw;


        void StartGps()
        {
            if (_gps == null) return;

            _gps.OnGpsLocationChanged += GpsLocationChanged;
            _gps.OnGpsStatusChanged += GpsStatusChanged;
            _gps.OnRawData += GpsRawData;
        }

        void StopGps()
        {
            if (_gps == null) return;

            _gps.OnRawData -= GpsRawData;
            _gps.OnGpsStatusChanged -= GpsStatusChanged;
            _gps.OnGpsLocationChanged -= GpsLocationChanged;
        }

        private void GpsStatusChanged(string message)
        {
            UpdateInfo();
        }


        private void GpsLocationChanged(Coordinate location)
        {
            _loc = Units.ToStringLocation(location);

            UpdateInfo();
        }

        private void GpsRawData(string data)
        {
            _raw = data;

            UpdateInfo();
        }



        void UpdateInfo()
        {
            string info = string.Empty;

            if (_gps != null)
            {
                LanraVia.HelperX.AddToString(ref info, "Name", _gps.Name);
                LanraVia.HelperX.AddToString(ref info, "Name", _gps.Info);
            }
            LanraVia.HelperX.AddToString(ref info, "Name", "Status: " + _gps.StatusText);
            LanraVia.HelperX.AddToString(ref info, "Name", "Loc: " + _loc);
            LanraVia.HelperX.AddToString(ref info, "Raw: ", _raw);

            // Invoke runs the assignment on the UI thread, so events raised on any thread can
            // update the textbox.
            Eto.Forms.Application.Instance.Invoke(() => _txtInfo.Text = info);
        }



        internal override void LazyLoad()
        {
            base.LazyLoad();
            Refresh();
        }

        internal override void LazyUnLoad()
        {
            base.LazyUnLoad();
            StopGps();
        }

        List<Command> IDetails.ToolbarCommands
        {
            get { return new List<Command>() { }; }
        }

        public void Refresh()
        {
            // Until the tab is loaded nothing is wired; LazyLoad calls Refresh afterwards.
            if (NeedLazyLoad) return;

            // Detaching first stops handlers staying on the previous provider, or being added
            // twice when the same one is refreshed.
            StopGps();

            _gps = (_details._selection.MarkExFirstItem.Mark as GpsDevice).Gps;

            StartGps();

            _txtInfo.Text = _gps.Name + "Name" + _gps.Info;
        }

        public void SaveChanges(ref WhatsChanging changing)
        {
            // Nothing here is saved, whether or not the tab is loaded.
            if (NeedLazyLoad) return;


        }

        private Control CreateLayout()
        {
            _txtInfo = new LabelTextbox("State", "", 40, 0, true, false, "");

            return new TableLayout
            {
                Padding = 6,
                Spacing = new Eto.Drawing.Size(3, 3),
                Rows =
                    {
                        _txtInfo,
                    }
            };
        }

    }
}
