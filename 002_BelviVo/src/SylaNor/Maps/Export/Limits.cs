/*
 * Picks the size and page limits for a map export. Three shared presets, each with a pixel budget
 * and a priority, are built once in the static constructor. GetLimits picks the strictest preset
 * that applies to the visible layers. CheckQmzKey checks the key in an export parameter against
 * the limits its preparation holds.
 */
using System.Collections.Generic;
using System.Linq;
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using Wj;

namespace SylaNor.Maps.Export
{
    /// <summary>
    /// Every setter is private, so the values are set only by the object initializers in the static
    /// constructor.
    /// </summary>
    public class Limits
    {
        public static Limits QbrLimits;

        public static Limits WebtileLimits;

        public static Limits DefaultLimits;

        private long maxPixels;

        private int maxPages;

        private int priority;

        private string name;

        private string copyright;

        private bool needQmzKey;

        public static Limits GetModuleLimits(object moduleId)
        {
            Limits limits = QbrLimits;
            limits.Copyright = GetString(129304);
            return limits;
        }

        public static bool CheckQmzKey(object parameter, out string message)
        {
            message = string.Empty;
            Limits limits = null;
            if (parameter != null)
            {
                Preparation preparation = ((MapExportParameter)parameter).Prepare;
                if (preparation != null)
                {
                    limits = preparation.Limits;
                }
            }

            // No parameter, no preparation, no limits, or limits that need no key all pass without
            // a check.
            if (limits == null || !limits.NeedQmzKey)
            {
                return true;
            }

            string key = (string)((MapExportParameter)parameter).QmzKey;
            // A key is accepted only if it has at least five characters; otherwise message gets
            // the text from GetString and the result is false.
            if (string.IsNullOrEmpty(key) || key.Length < 5)
            {
                message = GetString(129344);
                return false;
            }

            return true;
        }

        public static Limits GetLimits(List<FbB> layers)
        {
            // Starting with DefaultLimits means an empty or unmatched layer list still yields
            // DefaultLimits.
            List<Limits> b = new List<Limits>
            {
                DefaultLimits
            };
            Limits c;
            foreach (FbB l in layers.Where((FbB l) => l.MarkEx.Mark is MapItem && l.Visible).ToList())
            {
                MapItem e = (MapItem)l.MarkEx.Mark;
                string f = e.GetModuleId();
                // A module id takes precedence, so a layer that has one counts as a module layer
                // even if it is also an online map.
                if (!string.IsNullOrEmpty(f))
                {
                    b.Add(GetModuleLimits(f));
                }
                else if (e.IsOnlineMap)
                {
                    b.Add(WebtileLimits);
                }
            }
            // The lowest Priority wins: one module layer and one online layer give 10000, 1 and 2,
            // so QbrLimits is chosen.
            c = b.OrderBy((Limits l) => l.Priority).FirstOrDefault();
            // Admin testing discards the choice and returns DefaultLimits.
            if (PlatformDependant.IsAdminTesting)
            {
                return DefaultLimits;
            }
            return c;
        }

        public int MaxTiles
        {
            get
            {
                // Integer division, clamped to int range: 100,000,000 gives 1525, while
                // long.MaxValue exceeds int.MaxValue and returns int.MaxValue.
                long tiles = MaxPixels / 65536L;
                if (tiles <= int.MaxValue)
                {
                    return (int)tiles;
                }

                return int.MaxValue;
            }
        }

        public long MaxPixels
        {
            get
            {
                return maxPixels;
            }
            private set
            {
                maxPixels = value;
            }
        }

        public int MaxPages
        {
            get
            {
                return maxPages;
            }
            private set
            {
                maxPages = value;
            }
        }

        public int Priority
        {
            get
            {
                return priority;
            }
            private set
            {
                priority = value;
            }
        }

        public string Name
        {
            get
            {
                return name;
            }
            private set
            {
                name = value;
            }
        }

        public string Copyright
        {
            get
            {
                return copyright;
            }
            private set
            {
                copyright = value;
            }
        }

        public bool NeedQmzKey
        {
            get
            {
                return needQmzKey;
            }
            private set
            {
                needQmzKey = value;
            }
        }

        public override string ToString()
        {
            return string.Format(GetString(129434), Name, Units.FormatSizeMem(MaxPixels, (Units.eSizeUnit)5, false), MaxPages);
        }

        public Limits()
        {
            // None of the presets sets MaxPages, so all of them keep 30.
            maxPages = 30;
        }

        static Limits()
        {
            // Only QbrLimits requires a key.
            QbrLimits = new Limits
            {
                MaxPixels = 100000000L,
                Priority = 1,
                Name = GetString(129496),
                NeedQmzKey = true
            };

            WebtileLimits = new Limits
            {
                MaxPixels = 400000000L,
                Priority = 2,
                Name = GetString(129518),
                Copyright = GetString(129548)
            };

            DefaultLimits = new Limits
            {
                MaxPixels = long.MaxValue,
                Priority = 10000,
                Name = GetString(129586)
            };
        }

        private static string GetString(int id)
        {
            return (string)SJ0.Q903(id);
        }
    }
}
