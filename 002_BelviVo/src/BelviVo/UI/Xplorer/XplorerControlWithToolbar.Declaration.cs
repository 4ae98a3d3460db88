using Eto.Forms;
using BelviVo.Database;
using BelviVo.Settings;
using LanraVia.Localization;
using LanraVia.Db;
using BelviVo.UI.Controls;

namespace BelviVo.UI.Xplorer
{
	public partial class XplorerControlWithToolbar : TableLayout, IControl
	{
	}
}
