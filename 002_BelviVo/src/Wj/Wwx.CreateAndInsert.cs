using System.Threading.Tasks;
using LanraVia.Db;

namespace Wj
{
    public partial class Wwx
    {
        /// <summary>
        /// Puts the markex into the table of the standard database and saves it.
        /// </summary>
        public async Task CreateAndInsert(IMarkEx markex, DefaultDbs.DbType dbtype, string tablename)
        {
            markex.Viewmodel = StandardDb(dbtype);
            markex.Mark.IdCat = markex.Viewmodel.GetOrCreateCategorieId(tablename, markex.Datatype);
            await markex.Save(true);
        }
    }
}
