/*
 * Detects the operating system once, in the static constructor, and uses the result to choose
 * platform-specific values. These are an environment variable that receives a native-library
 * directory, that directory's layout under the application base, and a per-platform name. The
 * separator helpers rewrite several fixed substrings to the current directory separator.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
namespace Wj
{
 internal static class PlatformHelper 
 {
  public enum OsPlatform {Windows, Linux, MacOS}
  public static OsPlatform Current{get;private set;}
  /// <summary>
  /// Reports the pointer size of the running process, which is not necessarily that of the
  /// operating system.
  /// </summary>
  public static Boolean Is64Bit{get{return IntPtr.Size==8;}}
  [MethodImpl(MethodImplOptions.NoInlining)] static PlatformHelper()
  {
   RJo.KP9YRz();
   Current=DetectPlatform();
  }
  [MethodImpl(MethodImplOptions.NoInlining)] static OsPlatform DetectPlatform()
  {
   PlatformID platform=Environment.OSVersion.Platform;
   if(platform==PlatformID.Unix)
   {
    // A Unix platform ID is reported as MacOS only when all four directories exist. The
    // non-short-circuit & probes all four directories every time.
    if(Directory.Exists(SJ0.Q903(15664)) & Directory.Exists(SJ0.Q903(15694)) & Directory.Exists(SJ0.Q903(15712)) & Directory.Exists(SJ0.Q903(15728)))return OsPlatform.MacOS;
    return OsPlatform.Linux;
   }
   if(platform==PlatformID.MacOSX)return OsPlatform.MacOS;
   return OsPlatform.Windows;}
  [MethodImpl(MethodImplOptions.NoInlining)] public static void AppendToLibraryPath(Object path)
  {
   path=ReplaceSeparators(path,Path.DirectorySeparatorChar.ToString());
   String variable="";
   switch(Current)
   {
    case OsPlatform.Windows:variable=SJ0.Q903(15748);break;
    case OsPlatform.Linux:variable=SJ0.Q903(15794);break;
    case OsPlatform.MacOS:variable=SJ0.Q903(15760);break;
   }
   // The new path is appended after the existing value and the platform path separator. When the
   // variable is unset, Concat treats the null value as empty, so the result begins with a
   // separator.
   Environment.SetEnvironmentVariable(variable,string.Concat(Environment.GetEnvironmentVariable(variable),Path.PathSeparator.ToString(),(String)path));
  }
  [MethodImpl(MethodImplOptions.NoInlining)] public static String GetNativeDirectory(Object baseDirectory)
  {
   // The path is the base directory, then a fixed subfolder, then the platform's enum name. On
   // Windows, one of two further subfolders is added, chosen by Is64Bit.
   String directory=Path.Combine(Path.Combine((String)baseDirectory,SJ0.Q903(15836)),Current.ToString());
   if(Current==OsPlatform.Windows)directory=Path.Combine(directory,Is64Bit?SJ0.Q903(15886):SJ0.Q903(15876));
   return directory;
  }
  [MethodImpl(MethodImplOptions.NoInlining)] public static void RegisterNativeDirectory()
  {
   AppendToLibraryPath(GetNativeDirectory(AppDomain.CurrentDomain.BaseDirectory));
  }
  [MethodImpl(MethodImplOptions.NoInlining)] public static String GetPlatformSpecificName()
  {
   switch(Current)
   {
    case OsPlatform.Windows:return SJ0.Q903(15896);
    case OsPlatform.Linux:return SJ0.Q903(15942);
    case OsPlatform.MacOS:return SJ0.Q903(15914);
    // Reached only by values outside the three declared platforms.
    default:return SJ0.Q903(15964);
   }
  }
  [MethodImpl(MethodImplOptions.NoInlining)] public static String NormalizeSeparators(this Object path)
  {
   Char separator=Path.DirectorySeparatorChar;
   return ReplaceSeparators(path,separator.ToString());
  }
  [MethodImpl(MethodImplOptions.NoInlining)] public static String ReplaceSeparators(this Object path, Object separator)
  {
   // Four fixed substrings are replaced one after another, each with the given separator.
   return((String)path).Replace(SJ0.Q903(15974),(String)separator).Replace(SJ0.Q903(908),(String)separator).Replace(SJ0.Q903(15982),(String)separator).Replace(SJ0.Q903(11236),(String)separator);}}}
