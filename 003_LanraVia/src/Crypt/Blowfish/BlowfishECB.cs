namespace LanraVia.Crypt.Blowfish
{
    public class BlowfishECB
    {
    }
}
