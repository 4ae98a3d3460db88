/*
 * Sends a file path to the native recycle-bin deletion call in place of the base class behaviour.
 * The constructor runs a static setup step and then stores the path. DeleteToTrashbin hands its
 * own argument through MoveToRecycleBin to that native call.
 */
namespace Wj
{
    public class Ewh : LanraVia.Files.BasicFileOperations
    {
        private object filePath;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Ewh(string path)
        {
            // Setup runs before the path is assigned, so it has finished before the instance holds
            // any state.
            InitializeRuntime();
            filePath = path;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void DeleteToTrashbin(string path)
        {
            // The argument is forwarded unchanged; the path stored by the constructor is not read
            // here.
            MoveToRecycleBin(path);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void InitializeRuntime()
        {
            RJo.KP9YRz();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void MoveToRecycleBin(object path)
        {
            // The parameter is typed object; it is cast to the path text without a check.
            BelviVo.Native.Recycle.DeleteToRecycleBin((string)path);
        }
    }
}
