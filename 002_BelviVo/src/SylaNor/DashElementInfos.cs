namespace SylaNor
{
    public class DashElementInfos
    {
    }
}
