/*
 * Reads an image file's metadata with MetadataExtractor and fills a Photo with a text dump of
 * every tag, the file size, capture time, rotation, JPEG thumbnails and GPS position. ExifInfos
 * runs these steps in order. Later steps overwrite earlier ones: the GPS date replaces the EXIF
 * date, and the thumbnail's orientation replaces the main rotation. GetTimezone turns an offset
 * text into a TimeSpan that is subtracted from the capture time. GetDegree turns degree, minute
 * and second rationals into a signed decimal.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MetadataExtractor;
using MetadataExtractor.Formats.Exif;
using LanraVia;
using LanraVia.Db;
using BelviVo;

namespace QvxPhotos.MediaDataExtractor
{
	class Tools
	{
		public static void ExifInfos(string file, Photo photo)
		{
			try
			{
				//Ermittle anhand des Bild-Inhalts den Codec
				//im Bildinhalt sind auch weitere Infos und Bilder zum Inhalt
				var directories = ImageMetadataReader.ReadMetadata(file);
				// baseInfo collects only the tags listed in baseTags, while directoryInfo collects
				// every tag and read error from every directory.
				var baseInfo = "";
				var directoryInfo = "";

				//Tags, die zusätzlich als Basisinfo ausgegeben werden
				var baseTags = new List<Tuple<string, int>>
				{
						new Tuple<string, int>("", ExifDirectoryBase.TagExposureTime),
						new Tuple<string, int>("", ExifDirectoryBase.TagFNumber),
						new Tuple<string, int>("", ExifDirectoryBase.TagIsoEquivalent),
						new Tuple<string, int>("", ExifDirectoryBase.TagFocalLength),
						new Tuple<string, int>("", ExifDirectoryBase.TagFlash),
						new Tuple<string, int>("", ExifDirectoryBase.TagDateTime),
						new Tuple<string, int>("", ExifDirectoryBase.TagImageWidth),
						new Tuple<string, int>("", ExifDirectoryBase.TagImageHeight),
						new Tuple<string, int>("", ExifDirectoryBase.TagOrientation),
						new Tuple<string, int>("", ExifDirectoryBase.TagMake),
						new Tuple<string, int>("", ExifDirectoryBase.TagModel),
						new Tuple<string, int>("", ExifDirectoryBase.TagLensModel),
						new Tuple<string, int>("", ExifDirectoryBase.TagImageDescription),
						new Tuple<string, int>("", ExifDirectoryBase.TagImageNumber),
				};

				#region Exif Text

				foreach (var directory in directories)
				{
					foreach (var tag in directory.Tags)
					{
						// A tag goes into baseInfo only when both its directory name and its type
						// equal an entry's Item1 and Item2.
						if (baseTags.Find(t => t.Item1 == tag.DirectoryName && t.Item2 == tag.Type) != null)
						{
							HelperX.AddLine(ref baseInfo, tag.Name + "" + tag.Description);
						}

						HelperX.AddLine(ref directoryInfo, tag.DirectoryName + "" + tag.Name + "" + tag.Description);
					}

					foreach (var error in directory.Errors)
					{
						HelperX.AddLine(ref directoryInfo, "" + error);
					}
				}

				// Resulting layout is the file path, then a blank line and baseInfo if it is not
				// empty, then a blank line and the full directoryInfo dump.
				photo.Exif = file
						+ (String.IsNullOrEmpty(baseInfo) ? "" : Environment.NewLine + Environment.NewLine + baseInfo)
						+ Environment.NewLine
						+ Environment.NewLine
						+ directoryInfo;

				photo.SizeBytes = new FileInfo(file).Length;

				#endregion

				//Exif infos ermittlen um die Thumbnails zu bekommen
				var subIfdDirectory = directories.OfType<ExifSubIfdDirectory>().FirstOrDefault();
				var ed = directories.OfType<ExifIfd0Directory>().FirstOrDefault();

				#region Zeitstempel

				// Time precedence is SubIFD DateTimeOriginal, then IFD0 DateTime. File creation
				// time is used only when there is no IFD0 directory at all, so an IFD0 without
				// dates leaves Datetime unchanged.
				if (ed != null)
				{
					//1. ExifSubIfdDirectory TagDateTimeOriginal
					if (subIfdDirectory != null && subIfdDirectory.TryGetDateTime(ExifDirectoryBase.TagDateTimeOriginal, out var imageTime))
					{
						photo.Datetime = imageTime;

						var timezone = subIfdDirectory.GetDescription(ExifDirectoryBase.TagTimeZoneOriginal);
						// The offset is subtracted, so "+02:00" moves a 14:00 local time to 12:00.
						photo.Datetime -= GetTimezone(timezone);
					}
					//2. ExifIfd0Directory TagDateTime
					else if (ed.TryGetDateTime(ExifDirectoryBase.TagDateTime, out var fileTime))
					{
						photo.Datetime = fileTime;

						var timezone = subIfdDirectory?.GetDescription(ExifDirectoryBase.TagTimeZone);
						photo.Datetime -= GetTimezone(timezone);
					}

					//Rotation
					if (ed.TryGetInt32(ExifDirectoryBase.TagOrientation, out var rotateType))
					{
						var pointInfo = (PhotoDataExType)photo.PhotoDataEx;
						// Maps the EXIF orientation code to degrees: 8 gives 90, 3 gives 180, 6
						// gives 270, and any other code gives 0.
						pointInfo.Rotation = rotateType switch
						{
								8 => 90,
								3 => 180,
								6 => 270,
								_ => 0,
						};
						// The modified value is assigned back so the new Rotation is stored on the
						// photo.
						photo.PhotoDataEx = pointInfo;
					}
				}
				else
				{
					photo.Datetime = new FileInfo(file).CreationTime;
				}

				#endregion


				#region Thumbnail

				var ed2 = directories.OfType<ExifThumbnailDirectory>().FirstOrDefault();

				//Thumbnail: Index vom Anfang des Thumbnails und seine Länge in Bytes 
				if (ed2 != null)
				{
					var thumpStart = ed2.GetInt32(ExifThumbnailDirectory.TagThumbnailOffset);
					var thumpLength = ed2.GetInt32(ExifThumbnailDirectory.TagThumbnailLength);

					byte[] thump = null;

					using (var stream = new FileStream(file, FileMode.Open, FileAccess.Read))
					{
						//Thumbnail muss vollständig innerhalb der Datei liegen
						if (thumpStart >= 0 && thumpLength > 0 && (long)thumpStart + thumpLength <= stream.Length)
						{
							thump = new byte[thumpLength];
							stream.Seek(thumpStart, SeekOrigin.Begin);
							stream.Read(thump, 0, thumpLength);
						}
					}

					var bi = thump != null ? new PhotoImage(thump) : null;

					if (bi != null && bi.GetPixels() != null)
					{
						//Rotation des Thumbnails
						if (ed2.TryGetInt32(ExifDirectoryBase.TagOrientation, out var thumbRotateType))
						{
							// The thumbnail directory's orientation overwrites the rotation taken
							// from IFD0 and also rotates the decoded thumbnail.
							photo.PhotoDataEx.Rotation = thumbRotateType switch
							{
									8 => 90,
									3 => 180,
									6 => 270,
									_ => 0,
							};

							bi = bi.Rotate(photo.PhotoDataEx.Rotation);
						}

						// Thumb512 encodes the embedded thumbnail at its decoded size. All three
						// encodings use quality 95.
						photo.Thumb512 = JpgEncoder.Encode(bi.GetPixels(), 95);
						photo.Thumb128 = JpgEncoder.Encode(bi.Resize(128).GetPixels(), 95);
						photo.Thumb32 = JpgEncoder.Encode(bi.Resize(32).GetPixels(), 95);

						photo.Symbol = photo.Thumb128.ArrayToBase64String();
					}
				}

				#endregion


				#region GPS

				var gpsInfo = directories.OfType<GpsDirectory>().FirstOrDefault();

				if (gpsInfo != null && gpsInfo.TagCount > 0)
				{
					if (gpsInfo.TryGetDouble(GpsDirectory.TagAltitude, out var altitude))
					{
						photo.Alt = altitude;
					}

					//GPS Zeitstempel hat Vorrang
					if (gpsInfo.TryGetGpsDate(out var gpsTime))
					{
						// A GPS date replaces any time set above, and no time zone offset is
						// applied to it.
						photo.Datetime = gpsTime;
					}

					photo.Lat = GetDegree(
							gpsInfo,
							gpsInfo.GetRationalArray(GpsDirectory.TagLatitude),
							gpsInfo.GetString(GpsDirectory.TagLatitudeRef) == "S"
					);
					photo.Lon = GetDegree(
							gpsInfo,
							gpsInfo.GetRationalArray(GpsDirectory.TagLongitude),
							gpsInfo.GetString(GpsDirectory.TagLongitudeRef) == "W"
					);
				}

				#endregion
			}
			catch (Exception ex)
			{
				// Any exception ends the remaining steps. Fields already set stay set, and the
				// message is appended to Info.
				photo.Info = photo.Info + Environment.NewLine + ex.Message;
			}
		}

		/// <summary>
		/// Get the coordinate infos of the photo.
		/// </summary>
		/// <param name="directory">Geo-information of photo, e.g. Latitude, </param>
		/// <param name="rationals">degrees, minutes and seconds</param>
		/// <param name="negative">The Latitude Ref or Longitude Ref is `S` or `W` or not</param>
		/// <returns></returns>
		private static double GetDegree(MetadataExtractor.Directory directory, Rational[] rationals, bool negative)
		{
			double result;

			try
			{
				// Only exactly three rationals (degrees, minutes, seconds) are converted. For
				// example, 48, 30 and 0 with negative true give -48.5.
				if (rationals != null && rationals.Length == 3)
				{
					var degreesMinutesSecondsToDecimal = GeoLocation.DegreesMinutesSecondsToDecimal(rationals[0], rationals[1], rationals[2], negative);

					if (degreesMinutesSecondsToDecimal != null)
					{
						result = (double)degreesMinutesSecondsToDecimal;
					}
					else
					{
						// A null conversion result is thrown and caught just below, so every
						// failure path returns 0.0.
						throw new Exception("Invalid Number");
					}
				}
				else
				{
					result = 0.0;
				}
			}
			catch (Exception)
			{
				result = 0.0;
			}

			return result;
		}

		private static TimeSpan GetTimezone(string tz)
		{
			if (!string.IsNullOrEmpty(tz))
			{
				// Expects "hours:minutes". "-05:30" gives -5*60-30 = -330 minutes, and "+02:15"
				// gives 135 minutes.
				var arr = tz.Split(':');
				if (arr.Length == 2)
				{
					if (int.TryParse(arr[0], out var hour))
					{
						if (int.TryParse(arr[1], out var min))
						{
							return hour > 0
									? TimeSpan.FromMinutes(hour * 60 + min)
									: TimeSpan.FromMinutes(hour * 60 - min);
						}
					}
				}
			}

			// Empty or unparseable input falls back to the configured default hours, or to 0 when
			// no settings exist.
			var timezoneHours = QvxApp.Settings?.PhotoSettings.DefaultTimeZoneHours ?? 0f;

			return TimeSpan.FromHours(timezoneHours);
		}
	}
}
