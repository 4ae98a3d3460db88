namespace Wj
{
    public class fbP
    {
    }
}
