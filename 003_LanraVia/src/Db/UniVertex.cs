
using System.Runtime.InteropServices;
using OpenTK;

namespace LanraVia.Db
{
    /// <summary>
    /// A vertex of one colour: its position only.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct UniVertex : SylaNor.Shader.IUpdate
    {
        public Vector3 position;

        public UniVertex(Vector3 position)
        {
            this.position = position;
        }
    }
}
