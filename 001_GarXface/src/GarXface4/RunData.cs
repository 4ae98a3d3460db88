namespace GarXface4
{
    internal struct RunData
    {
        internal enum MultiSportTypes
        {
        }

        internal enum ProgramTypes
        {
        }

        internal enum SportTypes
        {
        }
    }
}
