namespace Wj
{
    public partial class Jj3
    {
        /// <summary>
        /// The licence in short: client name, modules and ids.
        /// </summary>
        public string ElA()
        {
            return (Modules == null ? Clientname : ToString()) + toPrfsLine();
        }

        /// <summary>
        /// Works out the activation status of every module on this computer.
        /// </summary>
        public void CheckModules()
        {
            ModuleLicensing.UpdateModuleRelations(this);
        }
    }
}
