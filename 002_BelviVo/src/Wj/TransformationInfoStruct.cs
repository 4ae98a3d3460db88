namespace Wj
{
    public struct TransformationInfoStruct
    {
    }
}
