namespace Galtevio
{
    public class NaturalStringComparer
    {
    }
}
