namespace mgcp
{
    public class ew
    {
    }
}
