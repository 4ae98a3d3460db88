namespace LanraVia.User
{
    public enum LogicOP
    {
        And
    }
}
