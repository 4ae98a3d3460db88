using System.Threading.Tasks;
using LanraVia.User;

namespace Wj
{
    internal partial class P7B
    {
        /// <summary>
        /// Links the licence record to its client on the licence server.
        /// </summary>
        internal static Task uKQ(Jj3 personaldata, Authentification auth)
        {
            return UpdatePersonalData(personaldata, auth);
        }

        /// <summary>
        /// Adds the activation the server returned to the module.
        /// </summary>
        private static void vkBG(Uc module, l7I activation)
        {
            module.bn(activation);
        }
    }
}
