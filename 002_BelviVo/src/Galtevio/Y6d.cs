using System;
using System.Reflection;

namespace Galtevio
{
    public static class Y6d
    {
        /// <summary>
        /// Converts a pixel array to the same pixel kind with another channel type, channel by
        /// channel (Luminance&lt;byte&gt; to Luminance&lt;float&gt;, ...); a value that does not fit the
        /// target channel type throws OverflowException.
        /// </summary>
        public static TTarget[,] XkR<TSource, TTarget>(object source) where TSource : struct where TTarget : struct
        {
            TSource[,] pixels = (TSource[,])source;
            FieldInfo[] from = typeof(TSource).GetFields(BindingFlags.Public | BindingFlags.Instance);
            FieldInfo[] to = new FieldInfo[from.Length];
            for (int k = 0; k < from.Length; k++)
            {
                to[k] = typeof(TTarget).GetField(from[k].Name, BindingFlags.Public | BindingFlags.Instance);
            }
            TTarget[,] result = new TTarget[pixels.GetLength(0), pixels.GetLength(1)];
            for (int y = 0; y < pixels.GetLength(0); y++)
            {
                for (int x = 0; x < pixels.GetLength(1); x++)
                {
                    object pixel = pixels[y, x];
                    object target = default(TTarget);
                    for (int k = 0; k < from.Length; k++)
                    {
                        to[k].SetValue(target, Convert.ChangeType(from[k].GetValue(pixel), to[k].FieldType));
                    }
                    result[y, x] = (TTarget)target;
                }
            }
            return result;
        }
    }
}
