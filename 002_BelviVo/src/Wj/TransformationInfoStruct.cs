namespace Wj
{
    public class TransformationInfoStruct
    {
    }
}
