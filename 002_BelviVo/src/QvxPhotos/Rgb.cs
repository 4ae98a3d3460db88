namespace QvxPhotos
{
    public struct Rgb<T>
    {
    }
}
