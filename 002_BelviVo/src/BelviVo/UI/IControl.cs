namespace BelviVo.UI
{
    /// <summary>
    /// A control shown in a panel of the main window.
    /// </summary>
    public interface IControl
    {
        string Title { get; }

        int Order { get; }

        void Close();
    }
}
