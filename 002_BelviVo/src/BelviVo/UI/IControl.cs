using System.Threading.Tasks;
using LanraVia.Db;

namespace BelviVo.UI
{
    /// <summary>
    /// A control shown in a panel of the main window. Controls that show data of their own give
    /// it as Content and are started with it by Init.
    /// </summary>
    public interface IControl
    {
        string Title { get; }

        int Order { get; }

        void Close();

        UID Content => null;

        void ActiveChanged(bool active)
        {
        }

        Task Init(UID content) => Task.CompletedTask;
    }
}
