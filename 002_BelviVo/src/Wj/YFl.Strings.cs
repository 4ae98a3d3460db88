namespace Wj
{
    public partial class YFl
    {
        /// <summary>
        /// A hidden string: handed on to the string table.
        /// </summary>
        private static string chM(int id)
        {
            return SJ0.Q903(id);
        }

        // Hidden strings without an id: each stands for itself by its own name, as a resource key does.

        private static string Ahc() => nameof(Ahc);
        private static string ahz() => nameof(ahz);
        private static string euQ() => nameof(euQ);
        private static string EuP() => nameof(EuP);
        private static string GuJ() => nameof(GuJ);
        private static string KuF() => nameof(KuF);
        private static string oun() => nameof(oun);
        private static string Oup() => nameof(Oup);
        private static string Pu4() => nameof(Pu4);
        private static string puK() => nameof(puK);
        private static string PuU() => nameof(PuU);
        private static string Qu3() => nameof(Qu3);
        private static string QuM() => nameof(QuM);
        private static string ruf() => nameof(ruf);
        private static string SuW() => nameof(SuW);
        private static string UuG() => nameof(UuG);
        private static string Uuq() => nameof(Uuq);
        private static string Xh3() => nameof(Xh3);
        private static string Xh4() => nameof(Xh4);
        private static string Yug() => nameof(Yug);
        private static string Yuh() => nameof(Yuh);
    }
}
