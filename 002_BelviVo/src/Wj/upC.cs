namespace Wj
{
    /// <summary>
    /// Converts one pixel into another, writing the result into the target.
    /// </summary>
    public delegate void upC<TSource, TTarget>(TSource source, ref TTarget target);
}
