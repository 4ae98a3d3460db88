namespace BelviVo.UI.Xplorer.Dialogs
{
    public class FileDialogPurpose
    {
    }
}
