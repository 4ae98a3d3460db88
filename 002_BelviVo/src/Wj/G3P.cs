namespace Wj
{
    public class G3P
    {
    }
}
