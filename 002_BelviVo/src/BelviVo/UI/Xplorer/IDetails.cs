using System.Collections.Generic;
using Eto.Forms;
using LanraVia.Db;

namespace BelviVo.UI.Xplorer
{
    public interface IDetails
    {
        List<Command> ToolbarCommands { get; }

        void Refresh();

        void SaveChanges(ref WhatsChanging what);
    }
}
