namespace LanraVia.Db
{
    /// <summary>
    /// How the diagram of a mark's data is shown: the axes, whether the y axis starts at 0 and
    /// whether the user may change the options.
    /// </summary>
    public class DiagranSettings
    {
        public XAxisMode XAxisMode { get; set; }
        public YAxisMode YAxisMode { get; set; }
        public bool Y0 { get; set; }
        public bool Showmenu { get; set; } = true;
    }
}
