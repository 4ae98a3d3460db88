namespace LanraVia.Db
{
    public static class LoginPrompt
    {
    }
}
