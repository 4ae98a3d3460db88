namespace LanraVia.Dems
{
    public static class DemTools
    {
    }
}
