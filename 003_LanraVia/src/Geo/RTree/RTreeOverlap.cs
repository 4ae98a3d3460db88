using System;
using System.Collections.Generic;

namespace LanraVia.Geo.RTree
{
    /// <summary>
    /// The boxes already placed on a drawing (labels, icons), to tell whether a new one would
    /// overlap them. Boxes are kept in a grid of cells for quick lookup.
    /// </summary>
    public class RTreeOverlap
    {
        public enum eCheckMode
        {
            /// <summary>
            /// Check, and place the box when it is free.
            /// </summary>
            CheckAndAdd,
            CheckOnly,
            AddOnly
        }

        struct Box
        {
            public float Left, Top, Right, Bottom;
            public string Key;
        }

        const float CellSize = 64;

        readonly Dictionary<(int, int), List<Box>> _cells = new Dictionary<(int, int), List<Box>>();

        public int Count { get; private set; }

        public void Clear()
        {
            _cells.Clear();
            Count = 0;
        }

        /// <summary>
        /// True when the box of the size at (x, y) overlaps a placed box. The position is the
        /// top-left corner, or the centre in an axis with centerX / centerY.
        /// </summary>
        public bool IsOverlapping(float x, float y, float width, float height, string key = "", eCheckMode mode = eCheckMode.CheckAndAdd, bool centerX = false, bool centerY = false)
        {
            var box = new Box
            {
                Left = centerX ? x - width / 2 : x,
                Top = centerY ? y - height / 2 : y,
                Key = key
            };
            box.Right = box.Left + width;
            box.Bottom = box.Top + height;

            int cx0 = (int)Math.Floor(box.Left / CellSize), cx1 = (int)Math.Floor(box.Right / CellSize);
            int cy0 = (int)Math.Floor(box.Top / CellSize), cy1 = (int)Math.Floor(box.Bottom / CellSize);

            if (mode != eCheckMode.AddOnly)
            {
                for (int cx = cx0; cx <= cx1; cx++)
                    for (int cy = cy0; cy <= cy1; cy++)
                        if (_cells.TryGetValue((cx, cy), out var list))
                            foreach (var b in list)
                                if (b.Left < box.Right && box.Left < b.Right && b.Top < box.Bottom && box.Top < b.Bottom)
                                    return true;
            }

            if (mode != eCheckMode.CheckOnly)
            {
                for (int cx = cx0; cx <= cx1; cx++)
                    for (int cy = cy0; cy <= cy1; cy++)
                    {
                        if (!_cells.TryGetValue((cx, cy), out var list))
                            _cells[(cx, cy)] = list = new List<Box>();
                        list.Add(box);
                    }
                Count++;
            }
            return false;
        }
    }
}
