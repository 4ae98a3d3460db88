using LanraVia.Db;

namespace BelviVo.UI.Xplorer
{
    /// <summary>
    /// A row of the links list: the name and address of one link of a mark.
    /// </summary>
    public class LinkTreeGridItem : ListPresenterItem
    {
        public LinkTreeGridItem(Link link) : base(null)
        {
            Link = link;
        }

        public Link Link { get; }

        public new string Name => Link?.Name;

        public string Address => Link?.Address;
    }
}
