namespace BelviVo.Xplorer.Track
{
    public class TrackChartControl
    {
    }
}
