namespace LanraVia.Navi.Profiles
{
    public class Truck
    {
    }
}
