namespace QvxWpIface.Tools
{
    public class ToolsCoorConverterForm
    {
    }
}
