/*
 * A labeled text box whose text is read and written as a Coordinate, using Coordinatesystems for
 * both parsing and formatting.
 */
using LanraVia;
using LanraVia.Geo;

namespace BelviVo.UI
{
    public class LabelCoordinatebox : LabelTextbox
    {
        public LabelCoordinatebox(string label, string text = "", int labelwidth = 0, int width = 0, bool glued = true) : base(label, text, labelwidth, width, false, glued)
        {
        }

        public Coordinate Coordinate
        {
            get
            {
                // Returns null whenever the current text does not parse as a coordinate.
                Coordinate res = null; if (Coordinatesystems.TryParse(Text, ref res))
                {
                    return res;
                }

                return null;
            }
            set
            {
                Text = Coordinatesystems.ToStringCoo(value);
            }
        }
    }
}
