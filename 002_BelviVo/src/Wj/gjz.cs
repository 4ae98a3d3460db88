/*
 * Narrows Wjx so that no feature name is enabled and Qjd.Basic is the only enabled feature.
 * Because Wjx.u1hC calls the virtual y1hd, that narrowing also reaches u1hC.
 */
namespace Wj
{
    public class gjz : Wjx
    {
		public override string Name
		{
			get
			{
				return (string)SJ0.Q903(7786);
			}
		}

		public override string QvArticleNo => string.Empty;

		public override string ToString()
		{
			return Name;
		}

		public override bool y1hd(string featureName)
		{
			return false;
		}

		public override bool y1hd(Qjd feature)
		{
			return feature == Qjd.Basic;
		}

    }
}
