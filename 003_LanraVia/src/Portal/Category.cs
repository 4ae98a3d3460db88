namespace LanraVia.Portal
{
    public class Category
    {
    }
}
