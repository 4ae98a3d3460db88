/*
 * Decides whether a package file matches the filter box text by checking its Name, Info and
 * DateCatSize in turn, ignoring case, and wraps files as tree grid items tied to this control's
 * list.
 */
using Eto.Forms;
using GarXface;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LanraVia;
using LanraVia.Packages;
using static LanraVia.Packages.PackageManager;
using static LanraVia.Packages.QvFiles;
using BelviVo.UI;
using BelviVo.UI.Xplorer;
using System.Dynamic;
using System.IO;
using System.Net.Http;
using File = LanraVia.Packages.QvFiles.File;

namespace BelviVo.Packages
{
  public partial class DownloadControl : TableLayout, IPresenterExtra
  {
    /// <summary>
    /// Stops at the first field containing the filter text, so later fields are read only when
    /// earlier ones miss.
    /// </summary>
    bool FileMatchesFilter(File file)
    {
      if (LanraVia.Extensions.ContainsCaseInvariant(file.Name, _filter.Text))
        return true;
      if (LanraVia.Extensions.ContainsCaseInvariant(file.Info, _filter.Text))
        return true;
      return LanraVia.Extensions.ContainsCaseInvariant(file.DateCatSize, _filter.Text);
    }

    /// <summary>
    /// Every item is given the same _list instance.
    /// </summary>
    BelviVo.UI.Xplorer.PackagefilesTreeGridItem CreateTreeGridItem(File file)
    {
      return new BelviVo.UI.Xplorer.PackagefilesTreeGridItem(file, _list);
    }
  }
}
