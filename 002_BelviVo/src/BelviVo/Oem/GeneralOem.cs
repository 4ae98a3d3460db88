namespace BelviVo.Oem
{
    public class GeneralOem
    {
    }
}
