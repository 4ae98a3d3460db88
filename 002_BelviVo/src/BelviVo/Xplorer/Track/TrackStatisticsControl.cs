namespace BelviVo.Xplorer.Track
{
    public class TrackStatisticsControl
    {
    }
}
