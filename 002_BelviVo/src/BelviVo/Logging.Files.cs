using System;
using System.Collections.Generic;
using System.IO;

namespace BelviVo
{
    public partial class Logging
    {
        /// <summary>
        /// A relative file lies in the home folder; a name without extension gets ".txt".
        /// cacheMax lines are collected before they are written (0: each line at once).
        /// </summary>
        public Logging(string file, int cacheMax = 0)
        {
            if (!Path.IsPathRooted(file) && !string.IsNullOrEmpty(QvxApp.HomeDir))
                file = Path.Combine(QvxApp.HomeDir, file);
            if (!Path.HasExtension(file))
                file += ".txt";
            string dir = Path.GetDirectoryName(file);
            if (!string.IsNullOrEmpty(dir))
                Directory.CreateDirectory(dir);

            _file = file;
            _cache = new List<string>();
            _cacheMax = cacheMax;
            _this = this;
        }

        /// <summary>
        /// Ffe for callers on any thread.
        /// </summary>
        public void LogThreaded(string txt, bool sofort = false)
        {
            lock (_cache)
                Ffe(txt, sofort);
        }

        /// <summary>
        /// Writes into one file per day, named after the log file and the date; files of the same
        /// log older than a week are deleted when a new day's file begins.
        /// </summary>
        public void LogDailyCleaned(string txt, bool sofort = false)
        {
            lock (_cache)
            {
                string dir = Path.GetDirectoryName(_file);
                string name = Path.GetFileNameWithoutExtension(_file);
                string daily = Path.Combine(dir, name + "_" + DateTime.Today.ToString("yyyyMMdd") + Path.GetExtension(_file));
                if (daily != _dailyFile)
                {
                    _dailyFile = daily;
                    foreach (string old in Directory.GetFiles(dir, name + "_*" + Path.GetExtension(_file)))
                    {
                        if (File.GetLastWriteTime(old) < DateTime.Today.AddDays(-7))
                            File.Delete(old);
                    }
                }

                string file = _file;
                _file = daily;
                try
                {
                    Ffe(txt, sofort);
                }
                finally
                {
                    _file = file;
                }
            }
        }

        private string _dailyFile;
    }
}
