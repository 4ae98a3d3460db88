/*
 * Holds one map calibration point for XML deserialization: a corner label with decimal longitude
 * and latitude.
 */
using System;
using System.Xml.Serialization;

namespace SylaNor.Maps.Source.Sqlite
{
    [Serializable()]
    [XmlType(AnonymousType = true, Namespace = "http://oruxtracker.com/app/res/calibration")]
    public class OruxTrackerMapCalibrationOruxTrackerMapCalibrationCalibrationPoint
    {
        /// <summary>
        /// The attributes give no names, so each XML attribute is matched by the exact lowercase
        /// property name.
        /// </summary>
        [XmlAttribute()]
        public string corner { get; set; }

        [XmlAttribute()]
        public decimal lon { get; set; }

        [XmlAttribute()]
        public decimal lat { get; set; }
    }
}
