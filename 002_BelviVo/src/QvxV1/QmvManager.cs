namespace QvxV1
{
    public class QmvManager
    {
    }
}
