namespace LanraVia.Db
{
    public static class DiagramExtensions
    {
        /// <summary>
        /// Moves the pixel positions by the offset.
        /// </summary>
        public static void Offset(float[] a_positions, float a_offset)
        {
            for (int i = 0; i < a_positions.Length; i++)
                a_positions[i] += a_offset;
        }
    }
}
