using System;
using SQLite;

namespace LanraVia.Db
{
    /// <summary>
    /// A drawing: a set of entities (lines, areas, texts...), the DrawingEntity records with
    /// IdParent = Id.
    /// </summary>
    public class Drawing : IMark, IMarkStyle
    {
        private string _styleExText;
        private MarkStyleEx _styleEx;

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
        public int Layer { get; set; }
        public int TransparentPercent { get; set; }
        public string Symbol { get; set; }
        public int Size1 { get; set; }
        public int Size2 { get; set; }
        public int Color1 { get; set; }
        public int Color2 { get; set; }
        public int Flagstyle { get; set; }
        public int Rating { get; set; }
        public DateTime? DateDeleted { get; set; }
        public string LinksData { get; set; }
        public string StyleEx
        {
            get => _styleEx?.ToString() ?? _styleExText;
            set { _styleExText = value; _styleEx = null; }
        }

        [Ignore]
        public Links Links
        {
            get => Links.Parse(LinksData);
            set => LinksData = value?.ToString();
        }

        [Ignore]
        public MarkStyleEx MarkStyleEx
        {
            get => _styleEx ??= MarkStyleEx.Parse(_styleExText);
            set => _styleEx = value;
        }

        [Ignore]
        public Drawing Clone
        {
            get
            {
                var result = (Drawing)MemberwiseClone();
                result.StyleEx = StyleEx;
                return result;
            }
        }

        IMark IMark.Clone => Clone;
    }
}
