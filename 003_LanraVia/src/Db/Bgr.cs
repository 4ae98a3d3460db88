namespace LanraVia.Db
{
    /// <summary>
    /// A pixel of three channels in the order blue, green, red.
    /// </summary>
    public struct Bgr<T> where T : struct
    {
        public T B;
        public T G;
        public T R;
    }
}
