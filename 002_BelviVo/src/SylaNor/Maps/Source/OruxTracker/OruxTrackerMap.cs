namespace SylaNor.Maps.Source.OruxTracker
{
    public class OruxTrackerMap
    {
    }
}
