namespace QvxPhotos
{
    /// <summary>
    /// A pixel of three channels in red, green, blue order.
    /// </summary>
    public struct Rgb<T> where T : struct
    {
        public T R;
        public T G;
        public T B;
    }
}
