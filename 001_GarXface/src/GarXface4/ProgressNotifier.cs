namespace GarXface4
{
    internal struct ProgressNotifier
    {
    }
}
