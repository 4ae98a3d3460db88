namespace Icons
{
    public class PointerTrack
    {
    }
}
