namespace LanraVia.Live
{
    public enum eLiveLocationServer
    {
        instamapper,
        locatr,
        spotwalla,
        vinetto
    }
}
