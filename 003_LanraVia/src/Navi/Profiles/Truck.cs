using System.Globalization;

namespace LanraVia.Navi.Profiles
{
    /// <summary>
    /// Dimensions (m) and weight (t) of a truck, for routing.
    /// </summary>
    public class Truck
    {
        public double Length { get; set; }

        public double Width { get; set; }

        public double Height { get; set; }

        public double Weight { get; set; }

        public override string ToString()
        {
            return string.Format(CultureInfo.CurrentCulture, "{0:0.##} x {1:0.##} x {2:0.##} m, {3:0.##} t", Length, Width, Height, Weight);
        }
    }
}
