namespace GarXface4
{
    internal struct LapData
    {
        internal enum IntensityTypes
        {
        }

        internal enum TriggerMethods
        {
        }
    }
}
