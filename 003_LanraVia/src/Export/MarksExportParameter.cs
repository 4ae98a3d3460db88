namespace LanraVia.Export
{
    public class MarksExportParameter
    {
    }
}
