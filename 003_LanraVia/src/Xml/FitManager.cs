using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using LanraVia.Db;

namespace LanraVia.Xml
{
    /// <summary>
    /// Reads the records (points: time, position, altitude, heart rate, cadence, speed) of a
    /// Garmin FIT activity file into a track named after the file.
    /// </summary>
    public class FitManager
    {
        private const int cRecord = 20;
        private static readonly DateTime _fitEpoch = new DateTime(1989, 12, 31, 0, 0, 0, DateTimeKind.Utc);
        private const double cSemicircle = 180.0 / 2147483648.0;

        private class Definition
        {
            public int Global;
            public bool BigEndian;
            public List<(int Number, int Size)> Fields = new List<(int, int)>();
            public int DeveloperSize;
        }

        /// <summary>
        /// The track read by ReadFit.
        /// </summary>
        public List<IMarkEx> Marks { get; private set; } = new List<IMarkEx>();

        public async Task ReadFit(string a_file)
        {
            var track = new TrackEx(new Track { Name = Path.GetFileNameWithoutExtension(a_file) }, null);
            Read(await File.ReadAllBytesAsync(a_file), track);
            Marks = new List<IMarkEx> { track };
        }

        private static void Read(byte[] a_data, TrackEx a_track)
        {
            if (a_data.Length < 12 || a_data[8] != '.' || a_data[9] != 'F' || a_data[10] != 'I' || a_data[11] != 'T')
                throw new InvalidDataException("No FIT file");
            int pos = a_data[0];
            int end = Math.Min(a_data.Length, pos + (int)BitConverter.ToUInt32(a_data, 4));
            var definitions = new Dictionary<int, Definition>();
            uint lastTime = 0;
            while (pos < end)
            {
                byte header = a_data[pos++];
                if ((header & 0x80) != 0)
                {
                    uint offset = (uint)(header & 0x1F);
                    uint time = (lastTime & ~0x1Fu) + offset;
                    if (offset < (lastTime & 0x1F))
                        time += 0x20;
                    pos = ReadData(a_data, pos, definitions[(header >> 5) & 0x03], a_track, ref lastTime, time);
                }
                else if ((header & 0x40) != 0)
                {
                    var d = new Definition { BigEndian = a_data[pos + 1] == 1 };
                    d.Global = d.BigEndian ? (a_data[pos + 2] << 8) | a_data[pos + 3] : a_data[pos + 2] | (a_data[pos + 3] << 8);
                    int count = a_data[pos + 4];
                    pos += 5;
                    for (int i = 0; i < count; i++, pos += 3)
                        d.Fields.Add((a_data[pos], a_data[pos + 1]));
                    if ((header & 0x20) != 0)
                    {
                        int developer = a_data[pos++];
                        for (int i = 0; i < developer; i++, pos += 3)
                            d.DeveloperSize += a_data[pos + 1];
                    }
                    definitions[header & 0x0F] = d;
                }
                else
                    pos = ReadData(a_data, pos, definitions[header & 0x0F], a_track, ref lastTime, null);
            }
            a_track.ClearSegments();
        }

        private static long Value(byte[] a_data, int a_pos, int a_size, bool a_bigEndian)
        {
            long value = 0;
            for (int i = 0; i < a_size; i++)
                value |= (long)a_data[a_pos + (a_bigEndian ? a_size - 1 - i : i)] << (8 * i);
            return value;
        }

        private static int ReadData(byte[] a_data, int a_pos, Definition a_definition, TrackEx a_track, ref uint a_lastTime, uint? a_time)
        {
            var fields = new Dictionary<int, long>();
            foreach (var (number, size) in a_definition.Fields)
            {
                if (size <= 4)
                    fields[number] = Value(a_data, a_pos, size, a_definition.BigEndian);
                a_pos += size;
            }
            a_pos += a_definition.DeveloperSize;
            if (fields.TryGetValue(253, out long timestamp))
                a_lastTime = (uint)timestamp;
            else if (a_time != null)
                a_lastTime = a_time.Value;
            if (a_definition.Global != cRecord || !fields.TryGetValue(0, out long lat) || !fields.TryGetValue(1, out long lon) || lat == 0x7FFFFFFF || lon == 0x7FFFFFFF)
                return a_pos;
            var point = new Trackpoint
            {
                Lat = (int)lat * cSemicircle,
                Lon = (int)lon * cSemicircle,
                Datetime = _fitEpoch.AddSeconds(a_lastTime),
            };
            if (fields.TryGetValue(78, out long enhancedAlt) && enhancedAlt != 0xFFFFFFFF)
                point.Alt = enhancedAlt / 5.0 - 500;
            else if (fields.TryGetValue(2, out long alt) && alt != 0xFFFF)
                point.Alt = alt / 5.0 - 500;
            if (fields.TryGetValue(3, out long heart) && heart != 0xFF)
                point.HeartBeatsPerMinute = (int)heart;
            if (fields.TryGetValue(4, out long cadence) && cadence != 0xFF)
                point.StepsPerMinute = (int)cadence;
            if (fields.TryGetValue(6, out long speed) && speed != 0xFFFF)
                point.Speed = speed / 1000.0 * 3.6;
            a_track.Points.Add(point);
            return a_pos;
        }
    }
}
