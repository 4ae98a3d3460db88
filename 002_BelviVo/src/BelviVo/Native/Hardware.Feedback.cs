using System.Globalization;
using System.Media;
using System.Runtime.CompilerServices;

namespace BelviVo.Native
{
    public partial class Hardware
    {
        /// <summary>
        /// Alerts the driver: the route was left or regained, or a manoeuvre is close.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static void JY0()
        {
            SystemSounds.Exclamation.Play();
        }

        /// <summary>
        /// The GPS position was gained or lost.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static void OnLocationStateChanged()
        {
            SystemSounds.Asterisk.Play();
        }

        /// <summary>
        /// The language the operating system was installed with.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static CultureInfo yY5()
        {
            return CultureInfo.InstalledUICulture;
        }

        /// <summary>
        /// Processor and computer model, as shown in the about information.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static string GetHardwareInfo()
        {
            return GetWmiValue("Win32_Processor", "Name") + ", " + GetWmiValue("Win32_ComputerSystem", "Model");
        }
    }
}
