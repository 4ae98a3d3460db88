using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;

namespace LanraVia.Import
{
    /// <summary>
    /// Reads a CSV file with a header row into objects: each mapped column sets a property.
    /// </summary>
    public class CsvImporter
    {
        public class Settings
        {
            public char Separator { get; set; } = ',';
        }

        private readonly ReportProgressDelegate _progress;
        private readonly Settings _settings;

        public CsvImporter(ReportProgressDelegate progress, Settings settings)
        {
            _progress = progress;
            _settings = settings ?? new Settings();
        }

        /// <summary>
        /// One object for each data row. The mapping pairs a column name of the header (any case)
        /// with the name of the property it sets; values are read with the invariant culture, and
        /// empty values, unknown columns and values that do not convert leave the property as it is.
        /// </summary>
        public Task<List<T>> ImportCsv<T>(string file, List<Tuple<string, string>> mapping) where T : new()
        {
            return Task.Run(() =>
            {
                var result = new List<T>();
                using (var reader = new StreamReader(file, Encoding.UTF8, true))
                {
                    string line = reader.ReadLine();
                    if (line == null)
                        return result;
                    List<string> header = SplitLine(line);
                    var columns = new List<Tuple<int, PropertyInfo>>();
                    foreach (var map in mapping)
                    {
                        int index = header.FindIndex(h => string.Equals(h.Trim(), map.Item1, StringComparison.OrdinalIgnoreCase));
                        PropertyInfo property = typeof(T).GetProperty(map.Item2);
                        if (index >= 0 && property != null && property.CanWrite)
                            columns.Add(Tuple.Create(index, property));
                    }
                    _progress?.Invoke(file, eReportStatus.Info, 0);
                    while ((line = reader.ReadLine()) != null)
                    {
                        if (line.Length == 0)
                            continue;
                        List<string> fields = SplitLine(line);
                        var item = new T();
                        foreach (var column in columns.Where(c => c.Item1 < fields.Count))
                        {
                            if (TryConvert(fields[column.Item1], column.Item2.PropertyType, out object value))
                                column.Item2.SetValue(item, value);
                        }
                        result.Add(item);
                    }
                }
                _progress?.Invoke(result.Count.ToString(CultureInfo.InvariantCulture), eReportStatus.Info, 100);
                return result;
            });
        }

        /// <summary>
        /// The fields of a line; a field in double quotes may hold the separator and doubled quotes.
        /// </summary>
        private List<string> SplitLine(string line)
        {
            var fields = new List<string>();
            var field = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < line.Length; i++)
            {
                char c = line[i];
                if (quoted)
                {
                    if (c == '"' && i + 1 < line.Length && line[i + 1] == '"')
                    {
                        field.Append('"');
                        i++;
                    }
                    else if (c == '"')
                        quoted = false;
                    else
                        field.Append(c);
                }
                else if (c == '"')
                    quoted = true;
                else if (c == _settings.Separator)
                {
                    fields.Add(field.ToString());
                    field.Clear();
                }
                else
                    field.Append(c);
            }
            fields.Add(field.ToString());
            return fields;
        }

        private static bool TryConvert(string text, Type type, out object value)
        {
            value = null;
            if (string.IsNullOrWhiteSpace(text))
                return false;
            type = Nullable.GetUnderlyingType(type) ?? type;
            try
            {
                if (type == typeof(DateTime))
                {
                    bool ok = DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime date);
                    value = date;
                    return ok;
                }
                if (type == typeof(int) || type == typeof(long))
                {
                    // Counts may be written with decimals ("12.0").
                    bool ok = double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out double d);
                    value = Convert.ChangeType(Math.Round(d), type, CultureInfo.InvariantCulture);
                    return ok;
                }
                value = Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
                return true;
            }
            catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException)
            {
                return false;
            }
        }
    }
}
