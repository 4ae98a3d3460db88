/*
 * Link button labelled "wiki" whose click opens the given wiki link through Helper.OpenWiki, with
 * a help-page tooltip.
 */
using BelviVo.Gps;
using Eto.Forms;
using Eto.Drawing;

namespace BelviVo.UI
{
    public class WikiHelpButton : Eto.Forms.LinkButton
    {
        public WikiHelpButton(string wikilink)
		{
			this.Text = "wiki";

            ToolTip = "Help page: " + LanraVia.Localization.AppResources.HelpPageTitle;
			base.Click += delegate
			{
                Helper.OpenWiki(wikilink);
			};
        }
    }
}
