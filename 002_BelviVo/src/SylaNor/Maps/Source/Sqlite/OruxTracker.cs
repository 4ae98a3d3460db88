/*
 * Object model that XmlSerializer maps to and from a nested map-calibration XML document. The root
 * type holds one MapCalibration element and a versionCode attribute. That calibration holds a
 * name, layer attributes and a flat run of repeated OruxTracker elements, each of which wraps its
 * own MapCalibration with chunk, dimension, bound and calibration-point data. No type has logic:
 * each property only reads or writes its backing field, so reading a file is one Deserialize call
 * on the root type followed by a walk down this tree. Absent attributes leave numbers at zero and
 * bools at false, and absent elements leave references null.
 */
using System.Xml.Serialization;

namespace SylaNor.Maps.Source.Sqlite
{
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://oruxtracker.com/app/res/calibration")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://oruxtracker.com/app/res/calibration", IsNullable=false)]
    public partial class OruxTracker {
        
        /// <summary>
        /// Stays null when the document has no MapCalibration child, so callers must check it
        /// before walking further down.
        /// </summary>
        private OruxTrackerMapCalibration mapCalibrationField;
        
        /// <summary>
        /// Zero when the versionCode attribute is absent, since XmlSerializer leaves unmatched
        /// members at their default.
        /// </summary>
        private decimal versionCodeField;
        
        /// <summary>
        /// With no XmlAttribute marker this property is read and written as a child element named
        /// MapCalibration in the calibration namespace that every type here declares.
        /// </summary>
        public OruxTrackerMapCalibration MapCalibration {
            get {
                return this.mapCalibrationField;
            }
            set {
                this.mapCalibrationField = value;
            }
        }
        
        /// <summary>
        /// XmlSerializer parses the text in invariant XML format, so 2.5 must be written with a
        /// dot. Text that is not a number makes Deserialize fail with InvalidOperationException.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public decimal versionCode {
            get {
                return this.versionCodeField;
            }
            set {
                this.versionCodeField = value;
            }
        }
    }

    
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://oruxtracker.com/app/res/calibration")]
    public partial class OruxTrackerMapCalibration {
        
        /// <summary>
        /// Read from a MapName child element. It stays null if the element is absent.
        /// </summary>
        private string mapNameField;
        
        /// <summary>
        /// Holds one entry per repeated OruxTracker child; null when there are none.
        /// </summary>
        private OruxTrackerMapCalibrationOruxTracker[] oruxTrackerField;
        
        private bool layersField;
        
        private int layerLevelField;
        
        public string MapName {
            get {
                return this.mapNameField;
            }
            set {
                this.mapNameField = value;
            }
        }
        
        /// <summary>
        /// XmlElement without a wrapper flattens the array, so three entries become three sibling
        /// OruxTracker elements directly inside MapCalibration. Putting them inside an extra
        /// container element would leave them unmatched.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("OruxTracker")]
        public OruxTrackerMapCalibrationOruxTracker[] OruxTracker {
            get {
                return this.oruxTrackerField;
            }
            set {
                this.oruxTrackerField = value;
            }
        }
        
        /// <summary>
        /// XML booleans accept true, false, 1 and 0. A value such as True does not parse and makes
        /// Deserialize fail.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool layers {
            get {
                return this.layersField;
            }
            set {
                this.layersField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int layerLevel {
            get {
                return this.layerLevelField;
            }
            set {
                this.layerLevelField = value;
            }
        }
    }
    
    
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://oruxtracker.com/app/res/calibration")]
    public partial class OruxTrackerMapCalibrationOruxTracker {
        
        /// <summary>
        /// Each nested entry carries the full calibration, while the outer MapCalibration above
        /// only holds the name and layer settings.
        /// </summary>
        private OruxTrackerMapCalibrationOruxTrackerMapCalibration mapCalibrationField;
        
        private decimal versionCodeField;
        
        public OruxTrackerMapCalibrationOruxTrackerMapCalibration MapCalibration {
            get {
                return this.mapCalibrationField;
            }
            set {
                this.mapCalibrationField = value;
            }
        }
        
        /// <summary>
        /// Same attribute and parsing rules as the root versionCode, but held separately per nested
        /// entry, so the two values can differ.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public decimal versionCode {
            get {
                return this.versionCodeField;
            }
            set {
                this.versionCodeField = value;
            }
        }
    }
    
    
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://oruxtracker.com/app/res/calibration")]
    public partial class OruxTrackerMapCalibrationOruxTrackerMapCalibration {
        
        private string mapNameField;
        
        private OruxTrackerMapCalibrationOruxTrackerMapCalibrationMapChunks mapChunksField;
        
        private OruxTrackerMapCalibrationOruxTrackerMapCalibrationMapDimensions mapDimensionsField;
        
        private OruxTrackerMapCalibrationOruxTrackerMapCalibrationMapBounds mapBoundsField;
        
        /// <summary>
        /// Null when the CalibrationPoints wrapper element is absent.
        /// </summary>
        private OruxTrackerMapCalibrationOruxTrackerMapCalibrationCalibrationPoint[] calibrationPointsField;
        
        private bool layersField;
        
        private int layerLevelField;
        
        public string MapName {
            get {
                return this.mapNameField;
            }
            set {
                this.mapNameField = value;
            }
        }
        
        /// <summary>
        /// Serialized as a MapChunks child element. If the element is missing, the property is null
        /// and none of the chunk attributes are available.
        /// </summary>
        public OruxTrackerMapCalibrationOruxTrackerMapCalibrationMapChunks MapChunks {
            get {
                return this.mapChunksField;
            }
            set {
                this.mapChunksField = value;
            }
        }
        
        public OruxTrackerMapCalibrationOruxTrackerMapCalibrationMapDimensions MapDimensions {
            get {
                return this.mapDimensionsField;
            }
            set {
                this.mapDimensionsField = value;
            }
        }
        
        public OruxTrackerMapCalibrationOruxTrackerMapCalibrationMapBounds MapBounds {
            get {
                return this.mapBoundsField;
            }
            set {
                this.mapBoundsField = value;
            }
        }
        
        /// <summary>
        /// XmlArrayItem makes CalibrationPoints a wrapper element whose children are each named
        /// CalibrationPoint, so two points read as one CalibrationPoints element holding two
        /// CalibrationPoint elements. IsNullable=false means no xsi:nil marker is written for an
        /// item.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItemAttribute("CalibrationPoint", IsNullable=false)]
        public OruxTrackerMapCalibrationOruxTrackerMapCalibrationCalibrationPoint[] CalibrationPoints {
            get {
                return this.calibrationPointsField;
            }
            set {
                this.calibrationPointsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool layers {
            get {
                return this.layersField;
            }
            set {
                this.layersField = value;
            }
        }
        
        /// <summary>
        /// Attribute on the nested calibration, separate from the outer layerLevel. A missing
        /// attribute reads as zero.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int layerLevel {
            get {
                return this.layerLevelField;
            }
            set {
                this.layerLevelField = value;
            }
        }
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://oruxtracker.com/app/res/calibration")]
    public partial class OruxTrackerMapCalibrationOruxTrackerMapCalibrationMapChunks {
        
        /// <summary>
        /// Each value is taken from the XML attribute of the same name. A missing int attribute
        /// reads as zero and a missing string attribute as null.
        /// </summary>
        private int xMaxField;
        
        private int yMaxField;
        
        private string datumField;
        
        private string projectionField;
        
        private int img_heightField;
        
        private int img_widthField;
        
        private string file_nameField;
        
        /// <summary>
        /// Attribute names match the property spelling exactly, including the underscores in
        /// img_height, img_width and file_name. Renaming a property therefore changes which XML
        /// attribute it binds to.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int xMax {
            get {
                return this.xMaxField;
            }
            set {
                this.xMaxField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int yMax {
            get {
                return this.yMaxField;
            }
            set {
                this.yMaxField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string datum {
            get {
                return this.datumField;
            }
            set {
                this.datumField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string projection {
            get {
                return this.projectionField;
            }
            set {
                this.projectionField = value;
            }
        }
        
        /// <summary>
        /// An int, so a value above int.MaxValue or with a decimal point fails to parse instead of
        /// being truncated.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int img_height {
            get {
                return this.img_heightField;
            }
            set {
                this.img_heightField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int img_width {
            get {
                return this.img_widthField;
            }
            set {
                this.img_widthField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string file_name {
            get {
                return this.file_nameField;
            }
            set {
                this.file_nameField = value;
            }
        }
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://oruxtracker.com/app/res/calibration")]
    public partial class OruxTrackerMapCalibrationOruxTrackerMapCalibrationMapDimensions {
        
        /// <summary>
        /// Both sizes are plain ints read from the height and width attributes of MapDimensions. A
        /// missing attribute reads as zero, so divide by them only after checking.
        /// </summary>
        private int heightField;
        
        private int widthField;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int height {
            get {
                return this.heightField;
            }
            set {
                this.heightField = value;
            }
        }
        
        /// <summary>
        /// Read independently of height. No check ties it to img_width in MapChunks.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int width {
            get {
                return this.widthField;
            }
            set {
                this.widthField = value;
            }
        }
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://oruxtracker.com/app/res/calibration")]
    public partial class OruxTrackerMapCalibrationOruxTrackerMapCalibrationMapBounds {
        
        /// <summary>
        /// Decimal keeps the written digits exactly, so an attribute of 47.123456 round-trips
        /// without binary floating-point rounding.
        /// </summary>
        private decimal minLatField;
        
        private decimal maxLatField;
        
        private decimal minLonField;
        
        private decimal maxLonField;
        
        /// <summary>
        /// The four bounds are set separately from their own attributes. Nothing here enforces
        /// minLat at most maxLat or minLon at most maxLon, so swapped values pass through
        /// unchanged.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public decimal minLat {
            get {
                return this.minLatField;
            }
            set {
                this.minLatField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public decimal maxLat {
            get {
                return this.maxLatField;
            }
            set {
                this.maxLatField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public decimal minLon {
            get {
                return this.minLonField;
            }
            set {
                this.minLonField = value;
            }
        }
        
        /// <summary>
        /// A missing maxLon reads as zero, the same as a real bound on the prime meridian, so the
        /// two cases cannot be told apart here.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public decimal maxLon {
            get {
                return this.maxLonField;
            }
            set {
                this.maxLonField = value;
            }
        }
    }
}
