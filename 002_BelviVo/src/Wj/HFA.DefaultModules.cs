using System;
using LanraVia.Packages;

namespace Wj
{
    public partial class HFA
    {
        /// <summary>
        /// The file server of the customer's module files, built for a sign-in.
        /// </summary>
        private static Func<object, QvFiles.Server> FilesServerSettings => wF.Y9;

        /// <summary>
        /// The machine ids of this computer, whose device record holds the default modules.
        /// </summary>
        private static jM DefaultSettings => kFH.X5P();

        /// <summary>
        /// The state of the account: the licence record of this computer.
        /// </summary>
        internal Jj3 CurrentState => jbM();
    }
}
