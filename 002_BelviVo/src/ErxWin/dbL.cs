namespace ErxWin
{
    public enum dbL
    {
    }
}
