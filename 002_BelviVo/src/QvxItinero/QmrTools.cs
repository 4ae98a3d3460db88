namespace QvxItinero
{
    public static class QmrTools
    {
    }
}
