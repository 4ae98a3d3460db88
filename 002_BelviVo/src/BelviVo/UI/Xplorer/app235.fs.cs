/*
 * Builds one grid row for a category, with its own CatEx bound to the given viewmodel. NameStatus
 * adds a prefix to active categories, and CountInTable asks the database for the record count each
 * time it is read.
 */
using System.Runtime.CompilerServices;
using Eto;
using Eto.Forms;
using Eto.Drawing;
using LanraVia.Db;

namespace BelviVo.UI.Xplorer
{
    public partial class Database
    {
        public class CatListItem : ListPresenterGridItem
        {

            private CatEx _catex;
            private Categorie _cat { get => _catex.Mark as Categorie; }

            public string NameStatus
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    // Inactive categories show their name alone.
                    return (_cat.IsActive ? Wj.SJ0.Q903(186480) : "") + _cat.Name;
                }
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            public CatListItem(IMark mark, ViewModel viewmodel) : base(mark)
            {
                _catex = new CatEx(mark as Categorie, viewmodel);
            }

            public string CountInTable
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    // Every read queries the viewmodel again and stores the result in CountRecords
                    // before returning it as text.
                    _cat.CountRecords = _catex.Viewmodel.GetCategorieRecordsCount(_cat.Datatype, Mark.Id);

                    return _cat.CountRecords.ToString();
                }
            }


        }

    }

}
