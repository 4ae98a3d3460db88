namespace LanraVia.Import
{
    public class CsvImporter
    {
        public class Settings
        {
        }
    }
}
