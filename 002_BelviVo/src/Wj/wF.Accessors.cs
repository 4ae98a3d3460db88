using Eto.Forms;
using LanraVia;
using static LanraVia.Packages.QvFiles;
using LanraVia.User;
using Wj;
using Newtonsoft.Json;

namespace Wj
{
    partial class wF
    {
        /// <summary>
        /// Every text lookup goes through this one table accessor.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]internal static object GetString(int id)
{
return SJ0.Q903(id);
}

/// <summary>
/// The accessors cast without checks, so a wrong argument type fails at the cast.
/// </summary>
[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]internal static object GetUsername(object authentification)
{
return ((LanraVia.User.Authentification)(authentification)).Username;}[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]internal static object GetPassword(object authentification)
{return ((LanraVia.User.Authentification)(authentification)).Password;}[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]internal static object ToQueryString(object parameters)
{
return BuildQueryString(parameters);
}

/// <summary>
/// Runs from the instance constructor, so each new instance repeats it.
/// </summary>
[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]internal static void Initialise()
{
RJo.KP9YRz();
}
    }
}
