using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Management;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace BelviVo.Native
{
    /// <summary>
    /// Static Windows helpers; members carry NoInlining so each stays a separate method in stack
    /// traces and profiles.
    /// </summary>
    public partial class Hardware
    {
        [DllImport("User32.dll")]
        private static extern void mouse_event(int flags, int dx, int dy, int data, UIntPtr extraInfo);

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static string GetDeviceName()
        {
            // see https://stackoverflow.com/a/8779730
            string computerName = Registry.GetValue(Encoding.prop01(Encoding.prop02), Encoding.prop03, "").ToString();
            string RegKeyName = Encoding.prop04.ToString();

            // The registry value name comes from Encoding.prop04; a missing value yields the empty
            // default rather than null.
            string regKeyValue1 = Registry.GetValue(Encoding.prop01(Encoding.prop02), RegKeyName, "").ToString();

            Console.WriteLine(regKeyValue1);

            // Result is the computer name, the Encoding.prop07 separator, then the second registry
            // value, so an absent value leaves the separator trailing.
            return computerName + Encoding.prop07 + regKeyValue1;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static string GetDeviceId()
        {
            // see https://stackoverflow.com/a/24530351

            string hwid;
            // The ID is stable per publisher on this device, so apps signed by another publisher
            // get a different value.
            var token = global::Windows.System.Profile.SystemIdentification.GetSystemIdForPublisher();
            var reader = global::Windows.Storage.Streams.DataReader.FromBuffer(token.Id);
            // Buffer length sets the array size so ReadBytes fills it exactly without
            // over-reading.
            byte[] bytes = new byte[token.Id.Length];
            reader.ReadBytes(bytes);
            // Produces uppercase hex pairs joined by dashes, e.g. bytes 0x0A,0xFF become "0A-FF".
            hwid = BitConverter.ToString(bytes);
            return hwid;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static List<string> GetNetworkDeviceIds()
        {
            // Always returns an empty list; callers must handle zero entries.
            return new List<string>();
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static void JumpToMousePosition()
        {
            // see https://www.codeproject.com/Tips/5256684/Simulating-Mouse-Click-events-in-Csharp
            mouse_event(0x0001, 0, 1, 0, UIntPtr.Zero);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private static string GetWmiValue(string className, string propertyName)
        {
            string deviceId = "";

            var mc = new ManagementClass(className);
            ManagementObjectCollection moc = mc.GetInstances();

            // Returns the first non-empty value; instances whose property is null throw on
            // ToString and are skipped.
            foreach (ManagementObject mo in moc)
            {
                try
                {
                    deviceId = mo[propertyName].ToString();
                    // If every instance gives "" or throws, the result stays the last value
                    // assigned, possibly "".
                    if (deviceId != "") break;
                }
                catch
                {
                    continue;
                }
            }

            return deviceId;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private static string GetWmiValue(string className, string propertyName, string valueToIgnore)
        {
            string deviceId = "";

            var mc = new ManagementClass(className);
            ManagementObjectCollection moc = mc.GetInstances();


            foreach (ManagementObject mo in moc)
            {
                try
                {
                    deviceId = mo[propertyName].ToString();

                    // When all instances match valueToIgnore, that ignored value is still returned
                    // because deviceId keeps the last read.
                    if (deviceId != "" && deviceId != valueToIgnore) break;

                }
                catch
                {
                    continue;
                }
            }

            return deviceId;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private static string GetWmiValueForName(string name, string valueName)
        {
            string deviceId = "";

            // The class name is formatted straight into the WQL query, so it must be a plain WMI
            // class name.
            var mos = new ManagementObjectSearcher(string.Format("SELECT * FROM {0}", name));
            var moc = mos.Get();

            deviceId = "";

            foreach (ManagementObject mo in moc)
            {
                try
                {
                    // Takes the first instance with a non-null property even if it is empty,
                    // unlike GetWmiValue.
                    deviceId = mo[valueName].ToString();

                    break;

                }
                catch
                {
                    continue;
                }
            }

            return deviceId;
        }


    }
}
