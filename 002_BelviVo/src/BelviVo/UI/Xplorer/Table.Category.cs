using LanraVia.Db;

namespace BelviVo.UI.Xplorer;

public partial class Table
{
    /// <summary>
    /// The node of a table; a table whose data type needs a module the edition lacks shows why
    /// instead of its records.
    /// </summary>
    public Table(CatEx catex) : base(catex)
    {
        Allowed = Wj.Pjf.kle(Datatype);
        SetAllowed(QvxApp.ActualVersion);
        Wj.Pjf.KlN(this);
        ResetChildren();
    }
}
