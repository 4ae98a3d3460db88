using LanraVia.Diagnose;

namespace Wj
{
    /// <summary>
    /// The usage log: program start and end, clicks on buttons and menus. The events go to the
    /// diagnose log.
    /// </summary>
    public class tFO
    {
        public enum ebf
        {
            AppStart,
            ButtonClick,
            AppExit,
            KXb,
            Check,
            Menu,
            MarksRemoved
        }

        public static void f5R(ebf what, string text, int value, string info)
        {
            BelviVo.QvxApp.Diagnose?.AddEvent(what.ToString(), EventType.Info, text + "; " + value + "; " + info, false);
        }
    }
}
