using System;

namespace LanraVia.Maps
{
    /// <summary>
    /// Mouse and keyboard state of a map control: position (and the previous one), buttons,
    /// wheel, the keys held down (by key code; index 0 is Alt) and what the mouse is doing.
    /// </summary>
    public class CurrentMouseKeysStatus
    {
        public eMouseStatus state { get; set; } = eMouseStatus.none;

        public eMouseStatus dragdirection { get; set; } = eMouseStatus.none;

        public int x { get; set; }

        public int y { get; set; }

        public int x_prev { get; private set; }

        public int y_prev { get; private set; }

        public bool button1 { get; set; }

        public bool button2 { get; set; }

        public bool keypressed { get; set; }

        public bool[] keys { get; private set; } = new bool[256];

        public float wheelclicks { get; set; }

        /// <summary>
        /// The object under the mouse where the action started.
        /// </summary>
        public object overRef { get; set; }

        public bool Key(int keycode)
        {
            return keycode >= 0 && keycode < keys.Length && keys[keycode];
        }

        public bool KeyShift => Key(16);

        public bool KeyControl => Key(17);

        public int Dx => x - x_prev;

        public int Dy => y - y_prev;

        public int deltax => Dx;

        public int deltay => Dy;

        public int AbsDx => Math.Abs(Dx);

        public int AbsDy => Math.Abs(Dy);

        /// <summary>
        /// Distance moved since the previous position (pixels, rounded).
        /// </summary>
        public int Delta => (int)Math.Round(Math.Sqrt(Dx * Dx + Dy * Dy));

        /// <summary>
        /// Keeps the current position as the previous one.
        /// </summary>
        public void PutPrev()
        {
            x_prev = x;
            y_prev = y;
        }

        public CurrentMouseKeysStatus Clone()
        {
            var clone = (CurrentMouseKeysStatus)MemberwiseClone();
            clone.keys = (bool[])keys.Clone();
            return clone;
        }
    }
}
