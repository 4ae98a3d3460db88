namespace LanraVia.Diagnose
{
    public interface IDiagnose
    {
    }
}
