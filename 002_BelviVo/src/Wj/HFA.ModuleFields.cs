namespace Wj
{
    public partial class HFA
    {
        private sealed partial class ModuleLambdas
        {
            /// <summary>
            /// The base constructor call of the lambdas holder: nothing to set up.
            /// </summary>
            private static void ckzW()
            {
            }

            private static QvxUserShared.User.ModuleActivationStatus Xkzg(Uc m)
            {
                return m.ActivationStatus;
            }

            private static bool EkzN(string a, string b)
            {
                return string.Equals(a, b);
            }

            /// <summary>
            /// The fields of a module file on the file server: article, name, status, validity
            /// days, link and creator.
            /// </summary>
            private static object ykzl(LanraVia.Packages.QvFiles.File f)
            {
                return f.ModuleID;
            }

            private static object jkzP(LanraVia.Packages.QvFiles.File f)
            {
                return f.Name;
            }

            private static object ykzn(LanraVia.Packages.QvFiles.File f)
            {
                return f.Status;
            }

            private static float ykzx(LanraVia.Packages.QvFiles.File f)
            {
                return f.Expires;
            }

            private static object BkzM(LanraVia.Packages.QvFiles.File f)
            {
                return f.Url;
            }

            private static object jkzj(LanraVia.Packages.QvFiles.File f)
            {
                return f.Creator;
            }

            private static void Okzv(Uc m, object name)
            {
                m.Name = (string)name;
            }

            private static void Ikzf(Uc m, object status)
            {
                m.OrderStatus = (string)status;
            }

            private static void Fkz4(Uc m, int days)
            {
                m.UsageDays = days;
            }

            private static void lkz3(Uc m, object link)
            {
                m.DownloadLink = (string)link;
            }

            private static void vkzY(Uc m, string serial)
            {
                m.Serial = serial;
            }

            /// <summary>
            /// A module that may be used here: ordered, unlocked, activated and not expired.
            /// </summary>
            private static bool Lkzy(Uc m)
            {
                return m.d9K();
            }

            /// <summary>
            /// A module the catalogue knows.
            /// </summary>
            private static bool Dkzc(Uc m)
            {
                return !m.FoT();
            }

            private static object lkzH(Uc m)
            {
                return m.ToString();
            }
        }
    }
}
