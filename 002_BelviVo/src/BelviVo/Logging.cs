/*
 * Appends log lines to the file at _file, one at a time when _cacheMax is zero or less, otherwise
 * buffered in _cache and written in one batch. Exceptions are caught and ignored, so a failed
 * batch write skips Clear and the lines stay in the cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace BelviVo
{
    public partial class Logging
    {
        internal string _file;
        List<string> _cache;
        int _cacheMax;

        #region static

        private static Logging _this;
        #endregion
        #region steuerung

        ////********************************************************************
        public void Ffe(string txt, bool sofort = false)
        ////********************************************************************
        {
            if (string.IsNullOrEmpty(txt)) return;

            try
            {
                if (_cacheMax <= 0)
                {
                    using (FileStream outstr = new FileStream(_file, FileMode.Append, FileAccess.Write, FileShare.ReadWrite))
                    using (StreamWriter sw = new StreamWriter(outstr))
                        sw.WriteLine(txt);
                    return;
                }

                _cache.Add(txt);
                // With _cacheMax 3, the first three lines are only buffered; the fourth makes
                // Count 4, over the limit, so all four are written. sofort forces a write at any
                // count.
                if (_cache.Count <= _cacheMax && !sofort) return;

                using (FileStream f = new FileStream(_file, FileMode.Append, FileAccess.Write, FileShare.ReadWrite))
                using (var sw = new StreamWriter(f))
                {
                    foreach (string m in _cache)
                        sw.WriteLine(m);
                }
                _cache.Clear();
            }
            catch (Exception)
            {
            }
        }
        #endregion
    }
}
