/*
 * Declares two nested delegate types in HFA: one taking a bool flag, one taking no arguments.
 */
namespace Wj
{
	public partial class HFA
	{
		internal delegate void PbC(bool busy);

		internal delegate void tbd();
	}
}
