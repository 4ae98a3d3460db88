namespace LanraVia.Navi.Profiles
{
    public class Profile
    {
    }
}
