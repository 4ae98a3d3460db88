namespace Wj
{
    /// <summary>
    /// An edition whose article number and feature list are not in the program's sources: it
    /// matches no licence module and allows only Qjd.Basic.
    /// </summary>
    public class bo4 : gjz
    {
    }
}
