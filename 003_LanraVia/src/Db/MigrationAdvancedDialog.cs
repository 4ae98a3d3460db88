namespace LanraVia.Db
{
    public class MigrationAdvancedDialog
    {
    }
}
