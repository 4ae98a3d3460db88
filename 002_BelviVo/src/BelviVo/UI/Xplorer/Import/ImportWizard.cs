namespace BelviVo.UI.Xplorer.Import
{
    public class ImportWizard
    {
    }
}
