/*
 * Extension helpers for file-system paths, which take their arguments as Object and cast them
 * inside. They gather the files matched by several search patterns, test whether a path lies at or
 * below a base directory, and build a relative path that starts with a separator. GetRelativePath
 * passes its result through PlatformHelper.NormalizeSeparators.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
namespace Wj
{
 internal static class PathExtensions
 {
  [MethodImpl(MethodImplOptions.NoInlining)] public static IEnumerable<FileInfo> GetFilesByPatterns(this Object directory, Object patterns, SearchOption option = SearchOption.TopDirectoryOnly)
  {
   List<FileInfo>files=new List<FileInfo>();
   // Each pattern is searched separately, so a file matched by two patterns is added twice. The
   // results are gathered into a list before the method returns.
   foreach(var pattern in(String[])patterns)
   {
    IEnumerable<FileInfo>found=((DirectoryInfo)directory).EnumerateFiles(pattern,option);
    files.AddRange(found);}
   return files;}
  [MethodImpl(MethodImplOptions.NoInlining)] public static bool IsInDirectory(this Object path, Object basePath)
  {
   Uri baseUri=new Uri((String)basePath);
   DirectoryInfo directory=new DirectoryInfo((String)path);
   while(directory!=null)
   {
    // The loop starts with the path itself, so a path equal to the base counts as inside it.
    if(new Uri(directory.FullName)==baseUri)return true;
    directory=directory.Parent;
   }
   return false;}
  [MethodImpl(MethodImplOptions.NoInlining)] public static String GetRelativePath(this Object filePath, Object baseDirectory)
  {
   Stack<String>parts=new Stack<String>();
   Char separator=Path.DirectorySeparatorChar;
   DirectoryInfo directory=new FileInfo((String)filePath).Directory;
   // The walk goes up from the file's directory, pushing each directory name until a name matches
   // the base once separators are trimmed from both ends. If the base is never met, the walk runs
   // to the root.
   while(directory!=null&&!string.Equals(directory.FullName.Trim(separator),((FileSystemInfo)baseDirectory).FullName.Trim(separator)))
   {
    parts.Push(directory.Name);
    directory=directory.Parent;
   }
   // ToArray returns the names last-pushed first, which puts them outermost first. For example,
   // base /a and file /a/b/c/f.txt push c then b, and the result is a separator followed by
   // b/c/f.txt.
   String relative=Path.Combine(Path.Combine(parts.ToArray()),new FileInfo((String)filePath).Name);
   return PlatformHelper.NormalizeSeparators(string.Concat(separator.ToString(),relative));
  }
  [MethodImpl(MethodImplOptions.NoInlining)] private static bool? IsDirectory(this Object path)
  {
   try
   {
    // Returns null rather than throwing when the attributes cannot be read, for example when the
    // path does not exist.
    FileAttributes attributes = File.GetAttributes((String) path);
    var isDirectory = false;
    if((attributes & FileAttributes.Directory)!=0)isDirectory=true;
    return isDirectory;
   }
   catch
   {
    return null;
   }
  }}}
