/*
 * Reuses K7j's limits and feature lists, replacing only Name and the value QvArticleNo returns.
 */
namespace Wj
{
    public class R7q : K7j
    {
		private readonly string articleNo;
		public override string Name
		{
			get
			{
				return (string)SJ0.Q903(7562);
			}
		}

		public override string QvArticleNo => articleNo;

		public R7q()
		{
			articleNo = (string)SJ0.Q903(5662);
		}
    }
}
