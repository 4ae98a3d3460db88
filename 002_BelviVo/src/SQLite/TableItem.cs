namespace SQLite
{
    public class TableItem
    {
    }
}
