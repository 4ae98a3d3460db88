/*
 * Holds one remembered file-dialog selection, a path plus a filter index, as a plain settable pair
 * that Json.NET can serialize. Two computed checks, kept out of the JSON, report whether the
 * path's folder exists on disk and whether the path is a bare name with no folder part.
 */
using Newtonsoft.Json;
using System;
using System.IO;

namespace BelviVo.UI.Xplorer.Dialogs
{
    public class FileDialogChoice
    {
        private string _Filename;
        private int _Filterindex;

        public FileDialogChoice()
        {
        }

        public string Filename
        {
            get
            {
                return _Filename;
            }
            set
            {
                _Filename = value;
            }
        }

        public int Filterindex
        {
            get
            {
                return _Filterindex;
            }
            set
            {
                _Filterindex = value;
            }
        }

        [JsonIgnore]
        public bool NoValidFile
        {
            get
            {
                // A bare name such as "a.png" counts as invalid: its directory is "", which
                // Directory.Exists rejects. A path that makes GetDirectoryName throw is also
                // treated as invalid rather than failing.
                if (string.IsNullOrEmpty(Filename)) return true;
                try
                {
                    return !Directory.Exists(Path.GetDirectoryName(Filename));
                }
                catch (Exception)
                {
                    return true;
                }
            }
        }

        [JsonIgnore]
        public bool JustFileNoFolder
        {
            get
            {
                if (string.IsNullOrEmpty(Filename)) return false;
                return string.IsNullOrEmpty(Path.GetDirectoryName(Filename));
            }
        }

    }
}
