/*
 * Reuses K7j's limits and feature lists under a different name and article number, both read once
 * in the constructor and stored in fields.
 */
namespace Wj
{
    public class wjg : K7j
    {
		private readonly string name;
		private readonly string articleNo;
		public override string Name
		{
			get
			{
				return name;
			}
		}

		public override string QvArticleNo => articleNo;

		public override string ToString()
		{
			return Name + string.Format((string)SJ0.Q903(6600), (object)a1hc()?.C90());
		}
		public wjg()
		{
			name = (string)SJ0.Q903(7732);
			articleNo = (string)SJ0.Q903(5620);
		}

    }
}
