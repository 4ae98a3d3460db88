using System.Collections.Generic;
using SkiaSharp;

namespace SylaNor.Maps.Scene
{
    /// <summary>
    /// SkiaSharp version of SceneElement.
    /// </summary>
    public class SceneElementSK : SceneElement
    {
        /// <summary>
        /// Points in SkiaSharp screen coordinates
        /// </summary>
        SKPoint point1;
        /// <summary>
        /// First point of the element, in SkiaSharp screen coordinates.
        /// </summary>
        public SKPoint Point1
        {
            get => point1;
            set => point1 = value;
        }

        /// <summary>
        /// Point tables for drawing lines in Skia
        /// </summary>
        List<SKPoint[]> Xpoints;
        /// <summary>
        /// One SKPoint array per line part to draw.
        /// </summary>
        public List<SKPoint[]> Points
        {
            get => Xpoints;
            set => Xpoints = value;
        }

        /// <summary>
        /// Image to draw
        /// </summary>
        Wj.ABj image;
        public Wj.ABj Image
        {
            get => image;
            set => image = value;
        }

        /// <summary>
        /// Angle to ur original rotation, in radians
        /// </summary>
        double angle;
        /// <summary>
        /// Rotation against the original orientation, in radians.
        /// </summary>
        public double Angle
        {
            get => angle;
            set => angle = value;
        }

        #region Constructors

        public SceneElementSK() : base()
        {
        }

        #endregion
    }
}
