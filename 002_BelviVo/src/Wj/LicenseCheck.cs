using BelviVo;

namespace Wj
{
    /// <summary>
    /// The licence check at start: the account manager has read the licence file and chosen the
    /// edition; this checks the maintenance period of that edition.
    /// </summary>
    public static class LicenseCheck
    {
        public static void Check()
        {
            if (QvxApp.ShutDownNoQuestions)
            {
                return;
            }
            zjI.Check();
        }
    }
}
