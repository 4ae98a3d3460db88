namespace UsLib
{
    public class Location
    {
    }
}
