namespace LanraVia.Export
{
    public static class AlnoRo
    {
    }
}
