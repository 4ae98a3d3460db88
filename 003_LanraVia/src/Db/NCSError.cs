namespace LanraVia.Db
{
    public enum NCSError
    {
        NCS_INCOMPATIBLE_COORDINATE_DATUM
    }
}
