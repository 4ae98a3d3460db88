using System;
using System.Collections.Generic;

namespace Wj
{
    internal abstract partial class PixelFormatConverter
    {
        /// <summary>
        /// The bilinear resize reads and writes byte channels only, so bytes are the one element
        /// type registered.
        /// </summary>
        static PixelFormatConverter()
        {
            converters = new Dictionary<Type, ConvertHandler>();
            converters.Add(typeof(byte), new ConvertHandler(ResizeBilinear));
        }
    }
}
