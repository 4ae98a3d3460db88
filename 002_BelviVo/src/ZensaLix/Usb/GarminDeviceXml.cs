/*
 * Turns a device description XML document into typed objects with XmlSerializer, using the schema
 * classes nested in xml396, then ParseXml walks that tree to fill public path fields, a display
 * Name, a Capabilities flag set and a Limits object. The constructor that takes XML text runs
 * ParseXml at once, so a built instance is either fully parsed or the constructor threw
 * InvalidDataException. Each storage path is the drive argument combined with a Location/Path
 * value from the XML. CheckGarminGPX_old fills the same fields from a file on the drive, using
 * XPath queries instead of the serializer classes.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using LanraVia;
namespace ZensaLix.Usb
{
	/// <summary>
	/// Holds what one device description yields: model text, software version, id, the folders to
	/// read from or write to, and the features those folders imply.
	/// </summary>
	public class GarminDeviceXml
	{
		/// <summary>
		/// Container for the serializer schema classes. Each class's XmlType namespace decides
		/// which namespace its child elements must be in, so a namespace changed here makes
		/// matching elements go unread.
		/// </summary>
		public class xml396
		{
			/// <summary>
			/// The root element must be named Device and sit in this namespace, or deserialisation
			/// returns no object. Child members without their own namespace are read from the same
			/// namespace.
			/// </summary>
			[XmlType(AnonymousType = true, Namespace = "http://www.garmin.com/xmlschemas/GarminDevice/v2")]
			[XmlRoot(Namespace = "http://www.garmin.com/xmlschemas/GarminDevice/v2", IsNullable = false)]
			public class Device
			{
				private GarminDeviceXml.xml396.DeviceModel modelField;
				/// <summary>
				/// Kept as uint, so the Id text must be a whole number from 0 to 4294967295 or
				/// deserialisation fails; ParseXml turns it back into text for mID.
				/// </summary>
				private uint idField;
				private string registrationCodeField;
				/// <summary>
				/// With XmlElement on the array, each Unlock element is a direct child of Device
				/// with no wrapper; when none are present the array stays null.
				/// </summary>
				private GarminDeviceXml.xml396.DeviceUnlock[] unlockField;
				/// <summary>
				/// ParseXml runs four separate queries over this element's DataType array to find
				/// each transfer folder.
				/// </summary>
				private GarminDeviceXml.xml396.DeviceMassStorageMode massStorageModeField;
				private GarminDeviceXml.xml396.DeviceExtensions extensionsField;
				public GarminDeviceXml.xml396.DeviceModel Model
				{
					get
					{
						return modelField;
					}
					set
					{
						modelField = value;
					}
				}
				public uint Id
				{
					get
					{
						return idField;
					}
					set
					{
						idField = value;
					}
				}
				public string RegistrationCode
				{
					get
					{
						return registrationCodeField;
					}
					set
					{
						registrationCodeField = value;
					}
				}
				[XmlElement("Unlock")]
				public GarminDeviceXml.xml396.DeviceUnlock[] Unlock
				{
					get
					{
						return unlockField;
					}
					set
					{
						unlockField = value;
					}
				}
				public GarminDeviceXml.xml396.DeviceMassStorageMode MassStorageMode
				{
					get
					{
						return massStorageModeField;
					}
					set
					{
						massStorageModeField = value;
					}
				}
				public GarminDeviceXml.xml396.DeviceExtensions Extensions
				{
					get
					{
						return extensionsField;
					}
					set
					{
						extensionsField = value;
					}
				}
			}
			[XmlType(AnonymousType = true, Namespace = "http://www.garmin.com/xmlschemas/GarminDevice/v2")]
			public class DeviceModel
			{
				private string partNumberField;
				/// <summary>
				/// An int, so a fractional value in the XML fails deserialisation; ParseXml formats
				/// it with ToString, e.g. 350 becomes "350".
				/// </summary>
				private int softwareVersionField;
				private string descriptionField;
				public string PartNumber
				{
					get
					{
						return partNumberField;
					}
					set
					{
						partNumberField = value;
					}
				}
				public int SoftwareVersion
				{
					get
					{
						return softwareVersionField;
					}
					set
					{
						softwareVersionField = value;
					}
				}
				public string Description
				{
					get
					{
						return descriptionField;
					}
					set
					{
						descriptionField = value;
					}
				}
			}
			[XmlType(AnonymousType = true, Namespace = "http://www.garmin.com/xmlschemas/GarminDevice/v2")]
			public class DeviceUnlock
			{
				private string codeField;
				public string Code
				{
					get
					{
						return codeField;
					}
					set
					{
						codeField = value;
					}
				}
			}
			[XmlType(AnonymousType = true, Namespace = "http://www.garmin.com/xmlschemas/GarminDevice/v2")]
			public class DeviceMassStorageMode
			{
				private GarminDeviceXml.xml396.DeviceMassStorageModeDataType[] dataTypeField;
				private GarminDeviceXml.xml396.DeviceMassStorageModeUpdateFile[] updateFileField;
				/// <summary>
				/// Repeated DataType children are kept in document order, so when ParseXml takes
				/// the first match, the earliest element in the file wins.
				/// </summary>
				[XmlElement("DataType")]
				public GarminDeviceXml.xml396.DeviceMassStorageModeDataType[] DataType
				{
					get
					{
						return dataTypeField;
					}
					set
					{
						dataTypeField = value;
					}
				}
				[XmlElement("UpdateFile")]
				public GarminDeviceXml.xml396.DeviceMassStorageModeUpdateFile[] UpdateFile
				{
					get
					{
						return updateFileField;
					}
					set
					{
						updateFileField = value;
					}
				}
			}
			[XmlType(AnonymousType = true, Namespace = "http://www.garmin.com/xmlschemas/GarminDevice/v2")]
			public class DeviceMassStorageModeDataType
			{
				private string nameField;
				/// <summary>
				/// Each File pairs a specification, a folder location and a transfer direction;
				/// ParseXml chooses among them by direction.
				/// </summary>
				private GarminDeviceXml.xml396.DeviceMassStorageModeDataTypeFile[] fileField;
				private GarminDeviceXml.xml396.DeviceMassStorageModeDataTypeExtensions extensionsField;
				public string Name
				{
					get
					{
						return nameField;
					}
					set
					{
						nameField = value;
					}
				}
				[XmlElement("File")]
				public GarminDeviceXml.xml396.DeviceMassStorageModeDataTypeFile[] File
				{
					get
					{
						return fileField;
					}
					set
					{
						fileField = value;
					}
				}
				public GarminDeviceXml.xml396.DeviceMassStorageModeDataTypeExtensions Extensions
				{
					get
					{
						return extensionsField;
					}
					set
					{
						extensionsField = value;
					}
				}
			}
			[XmlType(AnonymousType = true, Namespace = "http://www.garmin.com/xmlschemas/GarminDevice/v2")]
			public class DeviceMassStorageModeDataTypeFile
			{
				private GarminDeviceXml.xml396.DeviceMassStorageModeDataTypeFileSpecification specificationField;
				private GarminDeviceXml.xml396.DeviceMassStorageModeDataTypeFileLocation locationField;
				/// <summary>
				/// Kept as raw text; ParseXml compares it with == against "Download", "Upload" and
				/// "Custom_Map_Path", so case and spelling must match exactly.
				/// </summary>
				private string transferDirectionField;
				public GarminDeviceXml.xml396.DeviceMassStorageModeDataTypeFileSpecification Specification
				{
					get
					{
						return specificationField;
					}
					set
					{
						specificationField = value;
					}
				}
				public GarminDeviceXml.xml396.DeviceMassStorageModeDataTypeFileLocation Location
				{
					get
					{
						return locationField;
					}
					set
					{
						locationField = value;
					}
				}
				public string TransferDirection
				{
					get
					{
						return transferDirectionField;
					}
					set
					{
						transferDirectionField = value;
					}
				}
			}
			[XmlType(AnonymousType = true, Namespace = "http://www.garmin.com/xmlschemas/GarminDevice/v2")]
			public class DeviceMassStorageModeDataTypeFileSpecification
			{
				private string identifierField;
				private string documentationField;
				public string Identifier
				{
					get
					{
						return identifierField;
					}
					set
					{
						identifierField = value;
					}
				}
				public string Documentation
				{
					get
					{
						return documentationField;
					}
					set
					{
						documentationField = value;
					}
				}
			}
			[XmlType(AnonymousType = true, Namespace = "http://www.garmin.com/xmlschemas/GarminDevice/v2")]
			public class DeviceMassStorageModeDataTypeFileLocation
			{
				/// <summary>
				/// ParseXml joins this with the drive argument via Path.Combine; a rooted value
				/// here replaces the drive entirely.
				/// </summary>
				private string pathField;
				private string baseNameField;
				private string fileExtensionField;
				private GarminDeviceXml.xml396.DeviceMassStorageModeDataTypeFileLocationExtensions extensionsField;
				public string Path
				{
					get
					{
						return pathField;
					}
					set
					{
						pathField = value;
					}
				}
				public string BaseName
				{
					get
					{
						return baseNameField;
					}
					set
					{
						baseNameField = value;
					}
				}
				public string FileExtension
				{
					get
					{
						return fileExtensionField;
					}
					set
					{
						fileExtensionField = value;
					}
				}
				public GarminDeviceXml.xml396.DeviceMassStorageModeDataTypeFileLocationExtensions Extensions
				{
					get
					{
						return extensionsField;
					}
					set
					{
						extensionsField = value;
					}
				}
			}
			[XmlType(AnonymousType = true, Namespace = "http://www.garmin.com/xmlschemas/GarminDevice/v2")]
			public class DeviceMassStorageModeDataTypeFileLocationExtensions
			{
				private GarminDeviceXml.xml396.DataTypeLocationExtension dataTypeLocationExtensionField;
				/// <summary>
				/// The extension element sits in its own namespace, so it is read only when the XML
				/// declares that namespace on it.
				/// </summary>
				[XmlElement(Namespace = "http://www.garmin.com/xmlschemas/GarminDeviceExtensions/DataTypeLocation/v1")]
				public GarminDeviceXml.xml396.DataTypeLocationExtension DataTypeLocationExtension
				{
					get
					{
						return dataTypeLocationExtensionField;
					}
					set
					{
						dataTypeLocationExtensionField = value;
					}
				}
			}
			[XmlType(AnonymousType = true, Namespace = "http://www.garmin.com/xmlschemas/GarminDeviceExtensions/DataTypeLocation/v1")]
			[XmlRoot(Namespace = "http://www.garmin.com/xmlschemas/GarminDeviceExtensions/DataTypeLocation/v1", IsNullable = false)]
			public class DataTypeLocationExtension
			{
				private string externalPathField;
				public string ExternalPath
				{
					get
					{
						return externalPathField;
					}
					set
					{
						externalPathField = value;
					}
				}
			}
			[XmlType(AnonymousType = true, Namespace = "http://www.garmin.com/xmlschemas/GarminDevice/v2")]
			public class DeviceMassStorageModeDataTypeExtensions
			{
				private GarminDeviceXml.xml396.SpaceLimits spaceLimitsField;
				/// <summary>
				/// Read only from the SpaceLimits namespace given here, not from the parent's
				/// namespace.
				/// </summary>
				[XmlElement(Namespace = "http://www.garmin.com/xmlschemas/SpaceLimits/v1")]
				public GarminDeviceXml.xml396.SpaceLimits SpaceLimits
				{
					get
					{
						return spaceLimitsField;
					}
					set
					{
						spaceLimitsField = value;
					}
				}
			}
			[XmlType(AnonymousType = true, Namespace = "http://www.garmin.com/xmlschemas/SpaceLimits/v1")]
			[XmlRoot(Namespace = "http://www.garmin.com/xmlschemas/SpaceLimits/v1", IsNullable = false)]
			public class SpaceLimits
			{
				/// <summary>
				/// A string, so whatever text the XML holds is kept as is, with no boolean parsing.
				/// </summary>
				private string canSilentlyDeleteField;
				public string CanSilentlyDelete
				{
					get
					{
						return canSilentlyDeleteField;
					}
					set
					{
						canSilentlyDeleteField = value;
					}
				}
			}
			[XmlType(AnonymousType = true, Namespace = "http://www.garmin.com/xmlschemas/GarminDevice/v2")]
			public class DeviceMassStorageModeUpdateFile
			{
				private string partNumberField;
				private GarminDeviceXml.xml396.DeviceMassStorageModeUpdateFileVersion versionField;
				private string pathField;
				private string fileNameField;
				public string PartNumber
				{
					get
					{
						return partNumberField;
					}
					set
					{
						partNumberField = value;
					}
				}
				public GarminDeviceXml.xml396.DeviceMassStorageModeUpdateFileVersion Version
				{
					get
					{
						return versionField;
					}
					set
					{
						versionField = value;
					}
				}
				public string Path
				{
					get
					{
						return pathField;
					}
					set
					{
						pathField = value;
					}
				}
				public string FileName
				{
					get
					{
						return fileNameField;
					}
					set
					{
						fileNameField = value;
					}
				}
			}
			[XmlType(AnonymousType = true, Namespace = "http://www.garmin.com/xmlschemas/GarminDevice/v2")]
			public class DeviceMassStorageModeUpdateFileVersion
			{
				/// <summary>
				/// Value-type members keep 0 when their element is missing from the XML.
				/// </summary>
				private int majorField;
				private int minorField;
				public int Major
				{
					get
					{
						return majorField;
					}
					set
					{
						majorField = value;
					}
				}
				public int Minor
				{
					get
					{
						return minorField;
					}
					set
					{
						minorField = value;
					}
				}
			}
			[XmlType(AnonymousType = true, Namespace = "http://www.garmin.com/xmlschemas/GarminDevice/v2")]
			public class DeviceExtensions
			{
				private GarminDeviceXml.xml396.DeviceExtensionActiveItem[] deviceExtensionField;
				private GarminDeviceXml.xml396.HardwareVersionExtension hardwareVersionExtensionField;
				private GarminDeviceXml.xml396.CustomExtension customExtensionField;
				private GarminDeviceXml.xml396.CustomMapsExtension customMapsExtensionField;
				private GarminDeviceXml.xml396.LimitExtension limitExtensionField;
				private GarminDeviceXml.xml396.StorageLocationsExtension storageLocationsExtensionField;
				private GarminDeviceXml.xml396.SupportedToolsExtensionTool[] supportedToolsExtensionField;
				private GarminDeviceXml.xml396.EulasEula[] eulasField;
				/// <summary>
				/// XmlArray means a wrapper element, named after the property, whose ActiveItem
				/// children become the array entries; the wrapper and its items belong to this
				/// extension namespace.
				/// </summary>
				[XmlArray(Namespace = "http://www.garmin.com/xmlschemas/GarminDeviceExtensions/v2")]
				[XmlArrayItem("ActiveItem", IsNullable = false)]
				public GarminDeviceXml.xml396.DeviceExtensionActiveItem[] DeviceExtension
				{
					get
					{
						return deviceExtensionField;
					}
					set
					{
						deviceExtensionField = value;
					}
				}
				[XmlElement(Namespace = "http://www.garmin.com/xmlschemas/HardwareVersionExtension/v1")]
				public GarminDeviceXml.xml396.HardwareVersionExtension HardwareVersionExtension
				{
					get
					{
						return hardwareVersionExtensionField;
					}
					set
					{
						hardwareVersionExtensionField = value;
					}
				}
				/// <summary>
				/// Both this and CustomMapsExtension live in the same namespace; they are told
				/// apart by their element names, which come from the property names.
				/// </summary>
				[XmlElement(Namespace = "http://www.garmin.com/xmlschemas/GarminDeviceExtensions/CustomMaps/v1")]
				public GarminDeviceXml.xml396.CustomExtension CustomExtension
				{
					get
					{
						return customExtensionField;
					}
					set
					{
						customExtensionField = value;
					}
				}
				[XmlElement(Namespace = "http://www.garmin.com/xmlschemas/GarminDeviceExtensions/CustomMaps/v1")]
				public GarminDeviceXml.xml396.CustomMapsExtension CustomMapsExtension
				{
					get
					{
						return customMapsExtensionField;
					}
					set
					{
						customMapsExtensionField = value;
					}
				}
				/// <summary>
				/// ParseXml copies only MaxRoutePts and MaxShapingPtsBetweenVias from this element
				/// into Limits.
				/// </summary>
				[XmlElement(Namespace = "http://www.garmin.com/xmlschemas/GarminDeviceExtensions/Limits/v1")]
				public GarminDeviceXml.xml396.LimitExtension LimitExtension
				{
					get
					{
						return limitExtensionField;
					}
					set
					{
						limitExtensionField = value;
					}
				}
				[XmlElement(Namespace = "http://www.garmin.com/xmlschemas/GarminDeviceExtensions/StorageLocations/v2")]
				public GarminDeviceXml.xml396.StorageLocationsExtension StorageLocationsExtension
				{
					get
					{
						return storageLocationsExtensionField;
					}
					set
					{
						storageLocationsExtensionField = value;
					}
				}
				/// <summary>
				/// Wrapper element holding Tool items; each item's Name and Supported come from
				/// attributes.
				/// </summary>
				[XmlArray(Namespace = "http://www.garmin.com/xmlschemas/GarminDeviceExtensions/SupportedTools/v1")]
				[XmlArrayItem("Tool", IsNullable = false)]
				public GarminDeviceXml.xml396.SupportedToolsExtensionTool[] SupportedToolsExtension
				{
					get
					{
						return supportedToolsExtensionField;
					}
					set
					{
						supportedToolsExtensionField = value;
					}
				}
				/// <summary>
				/// Wrapper element in the Eula namespace whose Eula children fill the array.
				/// </summary>
				[XmlArray(Namespace = "http://www.garmin.com/xmlschemas/Eula/v1")]
				[XmlArrayItem("Eula", IsNullable = false)]
				public GarminDeviceXml.xml396.EulasEula[] Eulas
				{
					get
					{
						return eulasField;
					}
					set
					{
						eulasField = value;
					}
				}
			}
			[XmlType(AnonymousType = true, Namespace = "http://www.garmin.com/xmlschemas/GarminDeviceExtensions/v2")]
			public class DeviceExtensionActiveItem
			{
				private string nameField;
				private GarminDeviceXml.xml396.DeviceExtensionActiveItemLocation locationField;
				public string Name
				{
					get
					{
						return nameField;
					}
					set
					{
						nameField = value;
					}
				}
				public GarminDeviceXml.xml396.DeviceExtensionActiveItemLocation Location
				{
					get
					{
						return locationField;
					}
					set
					{
						locationField = value;
					}
				}
			}
			[XmlType(AnonymousType = true, Namespace = "http://www.garmin.com/xmlschemas/GarminDeviceExtensions/v2")]
			public class DeviceExtensionActiveItemLocation
			{
				private string pathField;
				private string baseNameField;
				private string fileExtensionField;
				public string Path
				{
					get
					{
						return pathField;
					}
					set
					{
						pathField = value;
					}
				}
				public string BaseName
				{
					get
					{
						return baseNameField;
					}
					set
					{
						baseNameField = value;
					}
				}
				public string FileExtension
				{
					get
					{
						return fileExtensionField;
					}
					set
					{
						fileExtensionField = value;
					}
				}
			}
			/// <summary>
			/// Also marked as a root, so this element can be deserialised on its own as well as
			/// inside DeviceExtensions.
			/// </summary>
			[XmlType(AnonymousType = true, Namespace = "http://www.garmin.com/xmlschemas/HardwareVersionExtension/v1")]
			[XmlRoot(Namespace = "http://www.garmin.com/xmlschemas/HardwareVersionExtension/v1", IsNullable = false)]
			public class HardwareVersionExtension
			{
				private string hardwareVersionField;
				public string HardwareVersion
				{
					get
					{
						return hardwareVersionField;
					}
					set
					{
						hardwareVersionField = value;
					}
				}
			}
			[XmlType(AnonymousType = true, Namespace = "http://www.garmin.com/xmlschemas/GarminDeviceExtensions/CustomMaps/v1")]
			[XmlRoot(Namespace = "http://www.garmin.com/xmlschemas/GarminDeviceExtensions/CustomMaps/v1", IsNullable = false)]
			public class CustomExtension
			{
				/// <summary>
				/// ushort, so the value must lie in 0–65535; the class below holds the same element
				/// name as an int.
				/// </summary>
				private ushort maxImagesField;
				private string allowedFileTypeField;
				public ushort MaxImages
				{
					get
					{
						return maxImagesField;
					}
					set
					{
						maxImagesField = value;
					}
				}
				public string AllowedFileType
				{
					get
					{
						return allowedFileTypeField;
					}
					set
					{
						allowedFileTypeField = value;
					}
				}
			}
			[XmlType(AnonymousType = true, Namespace = "http://www.garmin.com/xmlschemas/GarminDeviceExtensions/CustomMaps/v1")]
			[XmlRoot(Namespace = "http://www.garmin.com/xmlschemas/GarminDeviceExtensions/CustomMaps/v1", IsNullable = false)]
			public class CustomMapsExtension
			{
				private uint maxImageFileSizeField;
				private int maxImagesField;
				private uint maxImageResolutionField;
				private string allowedFileTypeField;
				/// <summary>
				/// Typed as object, so the serializer keeps this content without mapping it to a
				/// schema class.
				/// </summary>
				private object extensionsField;
				public uint MaxImageFileSize
				{
					get
					{
						return maxImageFileSizeField;
					}
					set
					{
						maxImageFileSizeField = value;
					}
				}
				public int MaxImages
				{
					get
					{
						return maxImagesField;
					}
					set
					{
						maxImagesField = value;
					}
				}
				public uint MaxImageResolution
				{
					get
					{
						return maxImageResolutionField;
					}
					set
					{
						maxImageResolutionField = value;
					}
				}
				public string AllowedFileType
				{
					get
					{
						return allowedFileTypeField;
					}
					set
					{
						allowedFileTypeField = value;
					}
				}
				public object Extensions
				{
					get
					{
						return extensionsField;
					}
					set
					{
						extensionsField = value;
					}
				}
			}
			[XmlType(AnonymousType = true, Namespace = "http://www.garmin.com/xmlschemas/GarminDeviceExtensions/Limits/v1")]
			[XmlRoot(Namespace = "http://www.garmin.com/xmlschemas/GarminDeviceExtensions/Limits/v1", IsNullable = false)]
			public class LimitExtension
			{
				private int maxRoutesField;
				/// <summary>
				/// The ushort members accept 0–65535; a larger number in the XML, such as 70000,
				/// makes the whole deserialisation fail.
				/// </summary>
				private ushort maxRoutePtsField;
				private int maxShapingPtsBetweenViasField;
				private int maxRouteNameField;
				private ushort maxSysRtePtsField;
				private ushort maxWaypointsField;
				private int maxWptNameField;
				/// <summary>
				/// Held as an int, not a bool, so the XML must give a number here.
				/// </summary>
				private int wptNameUniqueField;
				private int maxTracksField;
				private ushort maxTrackPtsField;
				private int maxTrackNameField;
				private ushort maxMapTilesPerFileField;
				private int maxImgFileMbSizeField;
				private int maxJnxFilesField;
				private int maxJnxTilesField;
				public int MaxRoutes
				{
					get
					{
						return maxRoutesField;
					}
					set
					{
						maxRoutesField = value;
					}
				}
				public ushort MaxRoutePts
				{
					get
					{
						return maxRoutePtsField;
					}
					set
					{
						maxRoutePtsField = value;
					}
				}
				public int MaxShapingPtsBetweenVias
				{
					get
					{
						return maxShapingPtsBetweenViasField;
					}
					set
					{
						maxShapingPtsBetweenViasField = value;
					}
				}
				public int MaxRouteName
				{
					get
					{
						return maxRouteNameField;
					}
					set
					{
						maxRouteNameField = value;
					}
				}
				public ushort MaxSysRtePts
				{
					get
					{
						return maxSysRtePtsField;
					}
					set
					{
						maxSysRtePtsField = value;
					}
				}
				public ushort MaxWaypoints
				{
					get
					{
						return maxWaypointsField;
					}
					set
					{
						maxWaypointsField = value;
					}
				}
				public int MaxWptName
				{
					get
					{
						return maxWptNameField;
					}
					set
					{
						maxWptNameField = value;
					}
				}
				public int WptNameUnique
				{
					get
					{
						return wptNameUniqueField;
					}
					set
					{
						wptNameUniqueField = value;
					}
				}
				public int MaxTracks
				{
					get
					{
						return maxTracksField;
					}
					set
					{
						maxTracksField = value;
					}
				}
				public ushort MaxTrackPts
				{
					get
					{
						return maxTrackPtsField;
					}
					set
					{
						maxTrackPtsField = value;
					}
				}
				public int MaxTrackName
				{
					get
					{
						return maxTrackNameField;
					}
					set
					{
						maxTrackNameField = value;
					}
				}
				public ushort MaxMapTilesPerFile
				{
					get
					{
						return maxMapTilesPerFileField;
					}
					set
					{
						maxMapTilesPerFileField = value;
					}
				}
				public int MaxImgFileMbSize
				{
					get
					{
						return maxImgFileMbSizeField;
					}
					set
					{
						maxImgFileMbSizeField = value;
					}
				}
				public int MaxJnxFiles
				{
					get
					{
						return maxJnxFilesField;
					}
					set
					{
						maxJnxFilesField = value;
					}
				}
				public int MaxJnxTiles
				{
					get
					{
						return maxJnxTilesField;
					}
					set
					{
						maxJnxTilesField = value;
					}
				}
			}
			[XmlType(AnonymousType = true, Namespace = "http://www.garmin.com/xmlschemas/GarminDeviceExtensions/StorageLocations/v2")]
			[XmlRoot(Namespace = "http://www.garmin.com/xmlschemas/GarminDeviceExtensions/StorageLocations/v2", IsNullable = false)]
			public class StorageLocationsExtension
			{
				private GarminDeviceXml.xml396.StorageLocationsExtensionLocation locationField;
				public GarminDeviceXml.xml396.StorageLocationsExtensionLocation Location
				{
					get
					{
						return locationField;
					}
					set
					{
						locationField = value;
					}
				}
			}
			[XmlType(AnonymousType = true, Namespace = "http://www.garmin.com/xmlschemas/GarminDeviceExtensions/StorageLocations/v2")]
			public class StorageLocationsExtensionLocation
			{
				private ulong maxSizeField;
				private uint minSizeField;
				private string mTPIdField;
				private string nameField;
				private string supportedFormatField;
				private string uMSIdField;
				/// <summary>
				/// These values come from attributes on the Location element, not from child
				/// elements.
				/// </summary>
				[XmlAttribute]
				public ulong MaxSize
				{
					get
					{
						return maxSizeField;
					}
					set
					{
						maxSizeField = value;
					}
				}
				[XmlAttribute]
				public uint MinSize
				{
					get
					{
						return minSizeField;
					}
					set
					{
						minSizeField = value;
					}
				}
				[XmlAttribute]
				public string MTPId
				{
					get
					{
						return mTPIdField;
					}
					set
					{
						mTPIdField = value;
					}
				}
				[XmlAttribute]
				public string Name
				{
					get
					{
						return nameField;
					}
					set
					{
						nameField = value;
					}
				}
				[XmlAttribute]
				public string SupportedFormat
				{
					get
					{
						return supportedFormatField;
					}
					set
					{
						supportedFormatField = value;
					}
				}
				[XmlAttribute]
				public string UMSId
				{
					get
					{
						return uMSIdField;
					}
					set
					{
						uMSIdField = value;
					}
				}
			}
			[XmlType(AnonymousType = true, Namespace = "http://www.garmin.com/xmlschemas/GarminDeviceExtensions/SupportedTools/v1")]
			public class SupportedToolsExtensionTool
			{
				private string nameField;
				private bool supportedField;
				/// <summary>
				/// Name and Supported are attributes of the Tool element; Supported takes the XML
				/// boolean forms true, false, 1 or 0.
				/// </summary>
				[XmlAttribute]
				public string Name
				{
					get
					{
						return nameField;
					}
					set
					{
						nameField = value;
					}
				}
				[XmlAttribute]
				public bool Supported
				{
					get
					{
						return supportedField;
					}
					set
					{
						supportedField = value;
					}
				}
			}
			[XmlType(AnonymousType = true, Namespace = "http://www.garmin.com/xmlschemas/Eula/v1")]
			public class EulasEula
			{
				private string partNumberField;
				private GarminDeviceXml.xml396.EulasEulaVersion versionField;
				private bool acknowledgedField;
				public string PartNumber
				{
					get
					{
						return partNumberField;
					}
					set
					{
						partNumberField = value;
					}
				}
				public GarminDeviceXml.xml396.EulasEulaVersion Version
				{
					get
					{
						return versionField;
					}
					set
					{
						versionField = value;
					}
				}
				public bool Acknowledged
				{
					get
					{
						return acknowledgedField;
					}
					set
					{
						acknowledgedField = value;
					}
				}
			}
			[XmlType(AnonymousType = true, Namespace = "http://www.garmin.com/xmlschemas/Eula/v1")]
			public class EulasEulaVersion
			{
				private int majorField;
				private int minorField;
				public int Major
				{
					get
					{
						return majorField;
					}
					set
					{
						majorField = value;
					}
				}
				public int Minor
				{
					get
					{
						return minorField;
					}
					set
					{
						minorField = value;
					}
				}
			}
			/// <summary>
			/// Same shape as the DeviceExtension wrapper inside DeviceExtensions, but with flat
			/// ActiveItem elements, for deserialising that wrapper as a root document.
			/// </summary>
			[XmlType(AnonymousType = true, Namespace = "http://www.garmin.com/xmlschemas/GarminDeviceExtensions/v2")]
			[XmlRoot(Namespace = "http://www.garmin.com/xmlschemas/GarminDeviceExtensions/v2", IsNullable = false)]
			public class DeviceExtension
			{
				private GarminDeviceXml.xml396.DeviceExtensionActiveItem[] activeItemField;
				[XmlElement("ActiveItem")]
				public GarminDeviceXml.xml396.DeviceExtensionActiveItem[] ActiveItem
				{
					get
					{
						return activeItemField;
					}
					set
					{
						activeItemField = value;
					}
				}
			}
			/// <summary>
			/// Root form of the SupportedTools wrapper, with Tool elements directly under it.
			/// </summary>
			[XmlType(AnonymousType = true, Namespace = "http://www.garmin.com/xmlschemas/GarminDeviceExtensions/SupportedTools/v1")]
			[XmlRoot(Namespace = "http://www.garmin.com/xmlschemas/GarminDeviceExtensions/SupportedTools/v1", IsNullable = false)]
			public class SupportedToolsExtension
			{
				private GarminDeviceXml.xml396.SupportedToolsExtensionTool[] toolField;
				[XmlElement("Tool")]
				public GarminDeviceXml.xml396.SupportedToolsExtensionTool[] Tool
				{
					get
					{
						return toolField;
					}
					set
					{
						toolField = value;
					}
				}
			}
			/// <summary>
			/// Root form of the Eulas wrapper, with Eula elements directly under it.
			/// </summary>
			[XmlType(AnonymousType = true, Namespace = "http://www.garmin.com/xmlschemas/Eula/v1")]
			[XmlRoot(Namespace = "http://www.garmin.com/xmlschemas/Eula/v1", IsNullable = false)]
			public class Eulas
			{
				private GarminDeviceXml.xml396.EulasEula[] eulaField;
				[XmlElement("Eula")]
				public GarminDeviceXml.xml396.EulasEula[] Eula
				{
					get
					{
						return eulaField;
					}
					set
					{
						eulaField = value;
					}
				}
			}
		}
		/// <summary>
		/// Public results filled by ParseXml; any field whose matching DataType or File is absent
		/// stays null.
		/// </summary>
		public string mModel;
		public string mSoftwareVersion;
		public string mID;
		public string mUploadPath;
		public string mDownloadPath;
		/// <summary>
		/// Set from the DataType named Old_Files, which ParseXml treats as the training history
		/// folder.
		/// </summary>
		public string mDownloadPathTcx;
		public string mDownloadPathFit;
		public string mCustomMapsPath;
		/// <summary>
		/// Only CheckGarminGPX_old sets this; ParseXml leaves it untouched.
		/// </summary>
		public string mIMGname;
		public string Name;
		/// <summary>
		/// Never null after construction: both constructors create one, and ParseXml replaces it
		/// with either copied limits or limits chosen by model.
		/// </summary>
		public LanraVia.Gps.GpsDeviceLimits Limits;
		/// <summary>
		/// Flag set that starts at the enum's zero value; each folder ParseXml finds adds flags
		/// with |=, and none are removed.
		/// </summary>
		public LanraVia.Db.Capabilities Capabilities;
		/// <summary>
		/// Gives an empty instance: all paths null, no capabilities and a fresh Limits.
		/// </summary>
		public GarminDeviceXml()
		{
			Limits = new LanraVia.Gps.GpsDeviceLimits();
		}
		/// <summary>
		/// With the default empty drive, Path.Combine("", p) returns p, so every stored path stays
		/// as the XML gives it, e.g. "Data/Files".
		/// </summary>
		public GarminDeviceXml(string xmlcontent, string drive = "")
		{
			Limits = new LanraVia.Gps.GpsDeviceLimits();
			ParseXml(xmlcontent, drive);
		}
		/// <summary>
		/// Reads each known DataType in turn, and each one adds a path and capability flags only
		/// when its File entry has a non-empty path. The blocks do not depend on one another, so
		/// any subset of features may end up set.
		/// </summary>
		private void ParseXml(string xmlcontent, string drive)
		{
			Exception ex;
			// A null result is treated as failure; the exception handed back through ex becomes
			// the inner exception below, so callers see why parsing failed.
			xml396.Device device = HelperX.DeserialiseXmlString<xml396.Device>(xmlcontent, out ex);
			if (device == null)
			{
				throw new InvalidDataException("The device description could not be read.", ex);
			}
			// Model, SoftwareVersion and Id are read without checks, so the XML is expected to
			// contain a Model element; the description text is later also used to choose limits by
			// model.
			mModel = device.Model.Description;
			mSoftwareVersion = device.Model.SoftwareVersion.ToString();
			mID = device.Id.ToString();
			// Contains here is an ordinal, case-sensitive test, so only a drive string holding
			// lowercase "mtp" gets the suffix; e.g. model "Alpha", version 350, drive "mtp:1"
			// gives "Model:Alpha, Software:350, On Device:mtp:1".
			Name = "Model:" + mModel + ", Software:" + mSoftwareVersion + ((drive.Contains("mtp") ? (", On Device:" + drive) : ""));
			// Picks the first DataType that has some File whose specification identifier equals
			// the fixed activity string and whose Location/Path passes the ContainsCaseInvariant
			// test for "Activities". The ?. on Specification lets a File without one simply not
			// match.
			xml396.DeviceMassStorageModeDataType fitDataType = (from s in device.MassStorageMode.DataType
			where s.File.FirstOrDefault((xml396.DeviceMassStorageModeDataTypeFile f) => f.Specification?.Identifier == "com.garmin.activities.fit" && f.Location.Path.ContainsCaseInvariant("Activities")) != null
			select s).FirstOrDefault();
			if (fitDataType != null)
			{
				// The path is taken from the first File in that DataType with direction
				// "Download", which need not be the File that matched the query above.
				string text = fitDataType.File.FirstOrDefault((xml396.DeviceMassStorageModeDataTypeFile f) => f.TransferDirection == "Download")?.Location?.Path;
				if (!string.IsNullOrEmpty(text))
				{
					// The XML separators are kept: drive "X:\" with path "Data/Files" gives
					// "X:\Data/Files".
					this.mDownloadPathFit = Path.Combine(drive, text);
					Capabilities |= LanraVia.Db.Capabilities.TransferActivites;
				}
			}
			// The GPX DataType is found by name alone; its upload and download entries are checked
			// separately, so a device can gain one set of flags without the other.
			xml396.DeviceMassStorageModeDataType gpxDataType = (from s in device.MassStorageMode.DataType
			where s.Name == "GPX"
			select s).FirstOrDefault();
			if (gpxDataType != null)
			{
				string path = gpxDataType.File.FirstOrDefault((xml396.DeviceMassStorageModeDataTypeFile f) => f.TransferDirection == "Upload")?.Location?.Path;
				if (!string.IsNullOrEmpty(path))
				{
					this.mUploadPath = Path.Combine(drive, path);
					// One upload folder enables tracks, waypoints and routes together.
					Capabilities |= (LanraVia.Db.Capabilities.Tracks | LanraVia.Db.Capabilities.Waypoints | LanraVia.Db.Capabilities.Routes);
				}
				// The download entry is looked up again from the start of the File array,
				// independent of the upload lookup.
				string path2 = gpxDataType.File.FirstOrDefault((xml396.DeviceMassStorageModeDataTypeFile f) => f.TransferDirection == "Download")?.Location?.Path;
				if (!string.IsNullOrEmpty(path2))
				{
					this.mDownloadPath = Path.Combine(drive, path2);
					Capabilities |= LanraVia.Db.Capabilities.TransferTracks;
				}
			}
			// The Old_Files DataType gives the folder stored in mDownloadPathTcx, with the
			// training history capability.
			xml396.DeviceMassStorageModeDataType tcxDataType = (from s in device.MassStorageMode.DataType
			where s.Name == "Old_Files"
			select s).FirstOrDefault();
			if (tcxDataType != null)
			{
				string path3 = tcxDataType.File.FirstOrDefault((xml396.DeviceMassStorageModeDataTypeFile f) => f.TransferDirection == "Download")?.Location?.Path;
				if (!string.IsNullOrEmpty(path3))
				{
					this.mDownloadPathTcx = Path.Combine(drive, path3);
					Capabilities |= LanraVia.Db.Capabilities.TransferTrainingHistory;
				}
			}
			xml396.DeviceMassStorageModeDataType customMapsDataType = (from s in device.MassStorageMode.DataType
			where s.Name == "Custom_Maps"
			select s).FirstOrDefault();
			if (customMapsDataType != null)
			{
				// Here the test is on the Location element being present, not on its Path text as
				// in the blocks above.
				xml396.DeviceMassStorageModeDataTypeFileLocation customMapsLocation = customMapsDataType.File.FirstOrDefault((xml396.DeviceMassStorageModeDataTypeFile f) => f.TransferDirection == "Custom_Map_Path")?.Location;
				if (customMapsLocation != null)
				{
					this.mCustomMapsPath = Path.Combine(drive, customMapsLocation.Path);
					Capabilities |= LanraVia.Db.Capabilities.WriteCustomMaps;
				}
			}
			// ?. leaves limitExtension null when the Extensions element is absent, which sends
			// control to the model-based branch.
			xml396.LimitExtension limitExtension = device.Extensions?.LimitExtension;
			if (limitExtension != null)
			{
				// A fresh object is built rather than the existing Limits being changed, so
				// members not copied keep whatever a new GpsDeviceLimits starts with.
				LanraVia.Gps.GpsDeviceLimits limits = new LanraVia.Gps.GpsDeviceLimits();
				limits.MaxRoutePts = limitExtension.MaxRoutePts;
				limits.MaxShapingPtsBetweenVias = limitExtension.MaxShapingPtsBetweenVias;
				Limits = limits;
			}
			else
			{
				// Without a limits element the values come from GarminHelper, keyed on the model
				// description text.
				Limits = GarminHelper.CreateFromModel(device.Model.Description);
			}
		}
		/// <summary>
		/// Fills the same fields as ParseXml, but by XPath over a fixed file under the drive; it
		/// returns quietly when that file is absent. Unlike ParseXml, it turns '/' into '\' in each
		/// path it stores.
		/// </summary>
		private void CheckGarminGPX_old(string drive)
		{
			// The file path is the drive joined with fixed folder and file names; an empty drive
			// makes it relative to the working directory.
			string filename = Path.Combine(drive, "garmin", "gpx.xml");
			if (!File.Exists(filename))
			{
				return;
			}
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.Load(filename);
			XmlNode xmlNode = null;
			XmlNamespaceManager xmlNamespaceManager = new XmlNamespaceManager(xmlDocument.NameTable);
			// Registers prefix "a", but the queries below use unprefixed names, which XPath 1.0
			// matches only against elements in no namespace.
			xmlNamespaceManager.AddNamespace("a", "http://www.garmin.com/xmlschemas/GpxExtensions/v3");
			// SelectSingleNode returns the first node in document order, so repeated elements
			// yield the first value.
			mModel = xmlDocument.SelectSingleNode("/Device/Model/Description", xmlNamespaceManager).InnerText;
			mSoftwareVersion = xmlDocument.SelectSingleNode("/Device/Model/SoftwareVersion", xmlNamespaceManager).InnerText;
			mID = xmlDocument.SelectSingleNode("/Device/Id", xmlNamespaceManager).InnerText;
			Name = "Model:" + mModel + ", Software:" + mSoftwareVersion + ((drive.Contains("mtp") ? (", On Device:" + drive) : ""));
			// Upload folder comes from the Apps DataType, from a File with extension gpx and
			// direction Upload, rather than from a DataType named GPX as in ParseXml.
			xmlNode = xmlDocument.SelectSingleNode("/Device/MassStorageMode/DataType[Name='Apps']/File[Location/FileExtension='gpx' and TransferDirection='Upload']", xmlNamespaceManager);
			if (xmlNode != null)
			{
				mUploadPath = Path.Combine(drive, xmlNode.SelectSingleNode("Location/Path", xmlNamespaceManager).InnerText);
				// Path.Combine runs before the replacement, so drive "X:\" with "Data/Files" first
				// gives "X:\Data/Files", then "X:\Data\Files".
				mUploadPath = mUploadPath.Replace("/", "\\");
				Capabilities |= (LanraVia.Db.Capabilities.Tracks | LanraVia.Db.Capabilities.Waypoints | LanraVia.Db.Capabilities.Routes);
			}
			// Track and training history folders both come from Old_Files, selected by
			// specification identifier instead of transfer direction.
			xmlNode = xmlDocument.SelectSingleNode("/Device/MassStorageMode/DataType[Name='Old_Files']/File[Specification/Identifier='com.garmin.gpx.track']", xmlNamespaceManager);
			if (xmlNode != null)
			{
				mDownloadPath = Path.Combine(drive, xmlNode.SelectSingleNode("Location/Path", xmlNamespaceManager).InnerText);
				mDownloadPath = mDownloadPath.Replace("/", "\\");
				Capabilities |= LanraVia.Db.Capabilities.TransferTracks;
			}
			xmlNode = xmlDocument.SelectSingleNode("/Device/MassStorageMode/DataType[Name='Old_Files']/File[Specification/Identifier='com.garmin.activities.tcx']", xmlNamespaceManager);
			if (xmlNode != null)
			{
				mDownloadPathTcx = Path.Combine(drive, xmlNode.SelectSingleNode("Location/Path", xmlNamespaceManager).InnerText);
				mDownloadPathTcx = mDownloadPathTcx.Replace("/", "\\");
				Capabilities |= LanraVia.Db.Capabilities.TransferTrainingHistory;
			}
			// Here the custom-maps path and its capability come from the Custom_POI DataType's
			// download entry.
			xmlNode = xmlDocument.SelectSingleNode("/Device/MassStorageMode/DataType[Name='Custom_POI']/File[TransferDirection='Download' and Specification/Identifier='com.garmin.gpi.poi']", xmlNamespaceManager);
			if (xmlNode != null)
			{
				mCustomMapsPath = Path.Combine(drive, xmlNode.SelectSingleNode("Location/Path", xmlNamespaceManager).InnerText);
				mCustomMapsPath = mCustomMapsPath.Replace("/", "\\");
				Capabilities |= LanraVia.Db.Capabilities.WriteCustomMaps;
			}
			// Only a Custom_Maps File whose FileExtension text has more than one character
			// qualifies; without one the method ends and mIMGname stays null.
			xmlNode = xmlDocument.SelectSingleNode("/Device/MassStorageMode/DataType[Name='Custom_Maps']/File[Location/FileExtension[string-length(.)>1]]", xmlNamespaceManager);
			if (xmlNode == null)
			{
				return;
			}
			// Separators are replaced before BaseName is joined, so any '/' inside BaseName or
			// FileExtension is kept.
			mIMGname = Path.Combine(drive, xmlNode.SelectSingleNode("Location/Path", xmlNamespaceManager).InnerText);
			mIMGname = mIMGname.Replace("/", "\\");
			mIMGname = Path.Combine(mIMGname, xmlNode.SelectSingleNode("Location/BaseName", xmlNamespaceManager).InnerText);
			// The extension is appended as is, with no dot added: Path "Data/Maps", BaseName "map"
			// and FileExtension ".img" on drive "X:\" give "X:\Data\Maps\map.img".
			mIMGname += xmlNode.SelectSingleNode("Location/FileExtension", xmlNamespaceManager).InnerText;
		}
	}
}
