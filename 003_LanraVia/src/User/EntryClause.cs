namespace LanraVia.User
{
    public class EntryClause
    {
    }
}
