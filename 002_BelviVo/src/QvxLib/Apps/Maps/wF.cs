namespace QvxLib.Apps.Maps
{
    public static class wF
    {
    }
}
