using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using LanraVia.Db;
using LanraVia.Import;
using Xunit;

namespace BelviVo.Tests
{
    public class ImportTests
    {
        [Fact]
        public async Task CsvColumnsFillTheMappedProperties()
        {
            string file = Path.Combine(Path.GetTempPath(), "core-csv-" + Guid.NewGuid().ToString("N") + ".csv");
            File.WriteAllText(file, "Country/Region,Lat,Long,Last_Update,Extra\n"
                + "\"Korea, South\",35.9,127.7,2020-03-01 10:00:00,x\n"
                + "Austria,,14.5,bad date,y\n");
            try
            {
                var mapping = new List<Tuple<string, string>>
                {
                    Tuple.Create("country/region", "Name"),
                    Tuple.Create("Lat", "Lat"),
                    Tuple.Create("Long", "Lon"),
                    Tuple.Create("Last_Update", "Datetime"),
                    Tuple.Create("Missing", "Info")
                };
                var rows = await new CsvImporter(null, new CsvImporter.Settings()).ImportCsv<Waypoint>(file, mapping);

                Assert.Equal(2, rows.Count);
                Assert.Equal("Korea, South", rows[0].Name);
                Assert.Equal(35.9, rows[0].Lat);
                Assert.Equal(127.7, rows[0].Lon);
                Assert.Equal(new DateTime(2020, 3, 1, 10, 0, 0), rows[0].Datetime);
                Assert.Equal(0, rows[1].Lat);
                Assert.Equal(default(DateTime), rows[1].Datetime);
                Assert.Null(rows[1].Info);
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
