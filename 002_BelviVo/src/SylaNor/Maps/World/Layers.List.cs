using System;
using Wj;

namespace SylaNor.Maps.World
{
	public partial class Layers
	{
		/// <summary>
		/// The first layer that matches, or null.
		/// </summary>
		public FbB Find(Predicate<FbB> match)
		{
			return SaveList().Find(match);
		}

		/// <summary>
		/// Inserts the layer at the index. Thread safe.
		/// </summary>
		public void Insert(FbB layer, int index)
		{
			Insert(index, layer);
		}
	}
}
