namespace LanraVia.DragDrop
{
    public interface IDragDrop
    {
    }
}
