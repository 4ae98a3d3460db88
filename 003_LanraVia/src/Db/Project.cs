using System;
using SQLite;

namespace LanraVia.Db
{
    /// <summary>
    /// A project: a saved set of map windows and the marks shown in them (ProjectItem records
    /// with IdParent = Id).
    /// </summary>
    public class Project : IMark
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        [Indexed, Column("catid")]
        public int IdCat { get; set; }
        public string Name { get; set; }
        public string Info { get; set; }
        public int Flags { get; set; }
        public string Source { get; set; }
        public string Summary { get; set; }
        public DateTime Datetime { get; set; }
        public int Rating { get; set; }
        public DateTime? DateDeleted { get; set; }
        public string LinksData { get; set; }

        [Ignore]
        public Links Links
        {
            get => Links.Parse(LinksData);
            set => LinksData = value?.ToString();
        }

        [Ignore]
        public Project Clone => (Project)MemberwiseClone();

        IMark IMark.Clone => Clone;
    }
}
