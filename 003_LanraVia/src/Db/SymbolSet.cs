namespace LanraVia.Db
{
    public class SymbolSet
    {
    }
}
