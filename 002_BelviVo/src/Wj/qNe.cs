namespace Wj
{
    public class qNe
    {
    }
}
