/*
 * Converts a file with an external converter program and imports the converted output as marks.
 * UseFile checks that the converter executable exists, then runs it on the input file with a
 * temporary output path. It imports that temporary file through ImportManager and then deletes it.
 * Standard output goes to Result, and failure text goes to Error.
 */
using Eto.Forms;
using QvLoc.Resources;
using LanraVia.Db;
using static LanraVia.Db.EnumsConsts;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace BelviVo.Import
{
  internal class GpsBabelManager
  {
    string _error;

    public string Error { get => _error; private set => _error = value; }

    string _result;

    public string Result { get => _result; private set => _result = value; }

    public async Task<List<IMarkEx>> UseFile(string file, eDatatypes datatype)
    {
      List<IMarkEx> data = new List<IMarkEx>();
      if (FileExist(out string path))
      {
        string tempFile = Path.GetTempFileName() + (string)Wj.SJ0.Q903(136020);
        // Double quotes are stripped from the input path before it is joined into the command
        // line.
        string arguments = string.Concat(new string[] { (string)Wj.SJ0.Q903(181254), file?.Replace("\"", string.Empty), (string)Wj.SJ0.Q903(181314), tempFile, (string)Wj.SJ0.Q903(133064) });
        // A nonzero exit still counts as success when the error text contains a known phrase, but
        // only if the output file exists.
        if ((Helper.RunProcess(path, out string output, out string error, arguments, true, true, null) == 0 || LanraVia.Extensions.ContainsCaseInvariant(error, (string)Wj.SJ0.Q903(181482))) && File.Exists(tempFile))
        {
          Result = output;
          ImportManager faktreport = new ImportManager(null);
          if (await faktreport.Import(tempFile, datatype, null, null, false))
            data = faktreport.ImportedMarks;
          else
            Error = faktreport.Error;
          // Deletion errors are swallowed, so a leftover temporary file never discards marks that
          // were already imported.
          try
          {
            File.Delete(tempFile);
          }
          catch (Exception)
          {
          }
        }
        else
          Error = error;
      }
      // This list is empty if the converter is missing, the conversion fails or the import fails.
      return data;
    }

    /// <summary>
    /// When the converter is missing, the user is asked whether to open a web address, and false is
    /// returned either way.
    /// </summary>
    bool FileExist(out string s)
    {
      s = (string)Wj.SJ0.Q903(5274);
      if (!File.Exists(s))
      {
        if (Helper.MessageBoxShowYesNo(Resources7.r6157, null, MessageBoxDefaultButton.OK))
          Helper.OpenUrl(Wj.SJ0.Q903(135934));
        return false;
      }
      return true;
    }

    public GpsBabelManager()
    {
    }
  }
}
