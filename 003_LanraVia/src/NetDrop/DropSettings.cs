namespace LanraVia.NetDrop
{
    public class DropSettings
    {
    }
}
