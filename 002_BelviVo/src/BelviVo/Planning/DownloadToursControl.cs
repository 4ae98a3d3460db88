/*
 * A table-layout panel implementing IControl, reached through a shared instance that is built
 * lazily, which takes a fresh id when it is constructed.
 */
using Eto.Forms;
using QvLoc.Resources;
using BelviVo.Search;
using BelviVo.UI;
using LanraVia;
using LanraVia.Db;
using LanraVia.Search;
using System.Threading.Tasks;

namespace BelviVo.Planning
{
    public class DownloadToursControl : TableLayout, IControl
    {
        static DownloadToursControl _instance;

        public static DownloadToursControl Instance
        {
            get
            {
                // The first read builds the shared panel and later reads reuse it; calling the
                // public constructor directly gives a separate panel with its own id.
                if (_instance == null)
                    _instance = new DownloadToursControl();

                return _instance;
            }
        }

        Control CreateSearchControl()
        {
            return new MultiSearchControl(SearchParameter.Tours, false, null, null, null, null);
        }

        //-----

        public DownloadToursControl()
        {
            // The id is drawn once here, and the private setter keeps it fixed afterwards.
            UniqueId = DbExtensions.NewNextID;
        }

        //-----

        public int UniqueId { get; private set; }

        public string Title { get; set; }
        public int Order { get; set; }

        public UID Content { get; }

        //-----

        public void Close()
        {
            throw new System.NotImplementedException();
        }

        public void ActiveChanged(bool a)
        {
            throw new System.NotImplementedException();
        }

        public Task Init(UID a)
        {
            throw new System.NotImplementedException();
        }

        public void SetFocus()
        {

        }
    }
}
