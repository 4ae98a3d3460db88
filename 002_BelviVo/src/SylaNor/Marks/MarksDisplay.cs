using BelviVo;
using BelviVo.Settings;
using LanraVia.Db;

namespace SylaNor.Marks
{
    /// <summary>
    /// Puts marks on the map.
    /// </summary>
    public class MarksDisplay
    {
        public static MarksDisplay Instance { get; } = new MarksDisplay();

        /// <summary>
        /// Adds the marks of the selection to the active map, keeping its view; without a map
        /// nothing happens.
        /// </summary>
        public void MakeVisible(Selection selection)
        {
            QvxApp.MapsManager.Active?.AddSelectionNow(selection, MapSettings.ShowInMapParameters.JustAddToMapCurrent);
        }
    }
}
