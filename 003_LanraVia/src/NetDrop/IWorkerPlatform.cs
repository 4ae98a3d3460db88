using System.Threading.Tasks;
using LanraVia.Db;

namespace LanraVia.NetDrop
{
    /// <summary>
    /// What the program does with dropped packages and shows of the drop manager.
    /// </summary>
    public interface IWorkerPlatform
    {
        DropSettings SettingsInstance { get; set; }

        /// <summary>
        /// Imports a package dropped from another device; the text tells what was imported.
        /// </summary>
        Task<string> DoImport(DropPackage package);

        /// <summary>
        /// Where records of the datatype go when they are dropped here.
        /// </summary>
        string GetDestinationInfo(EnumsConsts.eDatatypes dt);

        object CreateSendParameterControl(string text);

        object SettingsControl();
    }
}
