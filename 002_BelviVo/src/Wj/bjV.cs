/*
 * Keeps all of Wjx's unlimited counts and feature lists, and replaces only Name and QvArticleNo.
 */
namespace Wj
{
    public class bjV : Wjx
    {
		private readonly string str_QvArticleNo;
		public override string Name
		{
			get
			{
				return (string)SJ0.Q903(7562);
			}
		}

		public override string QvArticleNo => str_QvArticleNo;

		public bjV()
		{
			str_QvArticleNo = (string)SJ0.Q903(5662);
		}

    }
}
