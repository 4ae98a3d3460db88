namespace LanraVia.Db
{
    public class TilePreparerForVector
    {
    }
}
