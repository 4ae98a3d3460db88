namespace BelviVo
{
    public class TrackProzessor
    {
    }
}
