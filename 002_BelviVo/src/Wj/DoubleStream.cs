namespace Wj
{
    public class DoubleStream
    {
    }
}
