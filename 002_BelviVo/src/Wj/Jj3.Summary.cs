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
    }
}
