using System.Threading;

namespace Wj
{
    public partial class HFA
    {
        private sealed partial class ModuleLambdas
        {
            /// <summary>
            /// A hidden string: handed on to the string table.
            /// </summary>
            private static string skzG(int id)
            {
                return SJ0.Q903(id);
            }

            /// <summary>
            /// Waits the given number of milliseconds.
            /// </summary>
            private static void ukzC(int milliseconds)
            {
                Thread.Sleep(milliseconds);
            }
        }
    }
}
