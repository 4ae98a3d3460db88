namespace SylaNor.Maps.Source.Sqlite
{
    public interface ISqliteMapType
    {
    }
}
