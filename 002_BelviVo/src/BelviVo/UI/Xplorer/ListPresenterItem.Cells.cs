using Eto.Drawing;
using LanraVia.Db;

namespace BelviVo.UI.Xplorer
{
	/// <summary>
	/// The values the list columns bind to.
	/// </summary>
	public partial class ListPresenterItem
	{
		public ListPresenterItem(IMarkEx markEx)
		{
			_markEx = markEx;
			if (markEx != null)
				_datatype = markEx.Datatype;
		}

		public string Name => Mark?.Name;

		/// <summary>
		/// The name as a test column shows it: the status name, which may differ from Name.
		/// </summary>
		public string NameTest => NameStatus;

		public string Comment => Mark?.Comment;

		public string Summary => Mark?.Summary;

		public string Source => Mark?.Source;

		/// <summary>
		/// When the record was moved to the trash bin, in local time.
		/// </summary>
		public string DateDeleted => Mark?.DateDeleted == null ? "" : LanraVia.Geo.Units.ToStringDateTimeUser(Mark.DateDeleted.Value.ToLocalTime());

		/// <summary>
		/// The row's icon; also the sort key of the icon column.
		/// </summary>
		public Image IconImage => Icon;

		/// <summary>
		/// The style of the mark, where it has one.
		/// </summary>
		public object Style => (Mark as IMarkStyle)?.MarkStyleEx;

		public virtual Image Thumbnail => WebIcon;
	}
}
