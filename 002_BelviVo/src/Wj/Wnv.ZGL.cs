/*
 * Holds two values of the same struct type and compares, hashes and formats them as a unit.
 */
using System;
using System.Runtime.CompilerServices;


namespace Wj
{
	public struct Pair<T> where T : struct
	{
		public T First;

		public T Second;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Pair(T first, T second)
		{
			RJo.KP9YRz();
			this.First = first;
			this.Second = second;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool Equals(object a)
		{
			if (!(a is Pair<T>))
			{
				return false;
			}
			Pair<T> other = (Pair<T>)a;
			if (!this.First.Equals((object)other.First))
			{
				return false;
			}
			// Both elements must match through T's Equals(object); a boxed value of any other type
			// gives false.
			return this.Second.Equals((object)other.Second);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override int GetHashCode()
		{
			// XOR makes the hash ignore order: for int, (1, 2) and (2, 1) collide, and two equal
			// elements always hash to 0.
			return this.First.GetHashCode() ^ this.Second.GetHashCode();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string ToString()
		{
			return string.Format(SJ0.Q903(19010), this.First, this.Second);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool AlwaysTrue()
		{
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object NullObject()
		{
			return null;
		}
	}
}
