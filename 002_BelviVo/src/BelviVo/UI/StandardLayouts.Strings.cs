namespace BelviVo.UI
{
  public partial class StandardLayouts
  {
    /// <summary>
    /// A hidden string: handed on to the string table.
    /// </summary>
    public static string t8r(int id)
    {
      return Wj.SJ0.Q903(id);
    }
  }
}
