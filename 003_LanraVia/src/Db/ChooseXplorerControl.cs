namespace LanraVia.Db
{
    public static class ChooseXplorerControl
    {
    }
}
