using Eto.Forms;

namespace LanraVia.Db
{
    /// <summary>
    /// A row of the links list.
    /// </summary>
    public class LinkTreeGridItem : TreeGridItem
    {
        public LinkTreeGridItem(Link a_link)
            : base(a_link?.Name, a_link?.Address)
        {
            Link = a_link;
        }

        public Link Link { get; }
    }
}
