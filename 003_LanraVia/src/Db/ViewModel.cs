namespace LanraVia.Db
{
    public class ViewModel
    {
    }
}
