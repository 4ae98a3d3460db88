namespace SylaNor.Maps.World.Shape
{
    /// <summary>
    /// A mark drawn as a shape on the map, moved as a whole.
    /// </summary>
    public class ShapeMark
    {
        /// <summary>
        /// The point of the shape it is held by while moved; 0 for none, then it moves by its own
        /// point.
        /// </summary>
        public virtual int GetAnchor()
        {
            return 0;
        }
    }
}
