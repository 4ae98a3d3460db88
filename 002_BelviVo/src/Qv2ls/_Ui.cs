namespace Qv2ls
{
    public class _Ui
    {
        public class UiToolbox
        {
        }
    }
}
