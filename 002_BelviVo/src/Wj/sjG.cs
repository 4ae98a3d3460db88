namespace Wj
{
    /// <summary>
    /// The edition without a program licence (invalid licence file, maintenance run out): like
    /// the OEM's None edition it allows only Qjd.Basic.
    /// </summary>
    public class sjG : gjz
    {
    }
}
