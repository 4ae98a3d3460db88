namespace LanraVia.Db
{
    public delegate void DataReportChangedEventHandler();
}
