namespace LanraVia.Db
{
    public enum ParameterMode
    {
        All,
        Datums,
        Projections
    }
}
