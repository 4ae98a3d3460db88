using Eto;
using Eto.Threading;
using Eto.Drawing;
using Eto.Forms;
using System.CodeDom.Compiler;
using LanraVia;
using XmlSerializer = System.Xml.Serialization.XmlSerializer;
using System.Collections.Concurrent;
using BelviVo;
using BelviVo.Native;
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Reflection;

namespace BelviVo
{
	public class HelperAssemblies
	{
		public static void Init()
		{
		}
		public static string AllAssemblyInfos
		{
			get
			{
				var entryAssembly = Assembly.GetEntryAssembly();
				var nameString = entryAssembly.FullName.Split(',')[0] + ", " + entryAssembly.FullName.Split(',')[1];
				var osArchitecture = RuntimeInformation.OSArchitecture.ToString();
				var hardwareString = Hardware.GetHardwareInfo();
				var aboutString1 = entryAssembly.GetCustomAttribute(typeof(AssemblyCopyrightAttribute)) as AssemblyCopyrightAttribute;
				string allInfo = String.Join(Environment.NewLine, new string[]{
					nameString,
					hardwareString + ", " + osArchitecture,
					aboutString1.Copyright
				});
				return allInfo;
			}
		}
		public static string AssemblyFullName { get { return Assembly.GetEntryAssembly().FullName; } }
		/// <summary>
		/// The simple name is the text before the first comma of FullName.
		/// </summary>
		public static string AssemblyName { get { return AssemblyFullName.Split(',')[0]; } }
		public static string AssemblyVersionString { get { return Assembly.GetEntryAssembly().GetName().Version.ToString(); } }
		public static System.Version QvxAssemblyVersion { get { return Assembly.GetEntryAssembly().GetName().Version; } }
	}
}
