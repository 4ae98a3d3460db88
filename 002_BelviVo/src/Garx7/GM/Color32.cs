namespace Garx7.GM
{
    public struct Color32
    {
    }
}
