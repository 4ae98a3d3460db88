namespace LanraVia
{
    public delegate void ReportProgressDelegate(string a_0, object a_1, int a_2);
}
