/*
 * Returns a fixed default file path, using an Android storage location on Android and a Windows
 * drive path everywhere else.
 */
using LanraVia;

namespace Wj
{
	public class Njk

	{
		public static string fQi()
		{
			   if (LanraVia.PlatformDependant.IsAndroid) return ("/storage/emulated/0/ezRegXtra/SEL/EZReX_Default.ezRegXtra");
			else return ("C:/ezRegXtra/SEL/EZReX_Default.ezRegXtra");

		}
	}
}
