namespace LanraVia.Db
{
    public class RenderTilePreparerMultiLayered
    {
    }
}
