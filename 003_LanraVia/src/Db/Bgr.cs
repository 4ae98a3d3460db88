namespace LanraVia.Db
{
    public class Bgr<T>
    {
    }
}
