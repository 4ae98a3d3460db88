namespace LanraVia.Db
{
    public class SimpleMapPanelCanvasController
    {
    }
}
