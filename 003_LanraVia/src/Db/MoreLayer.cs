using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Forms;
using LanraVia.Maps;
using eDatatypes = LanraVia.Db.EnumsConsts.eDatatypes;

namespace LanraVia.Db
{
    /// <summary>
    /// More layers for a map window: the maps of the standard maps database, and the world modes
    /// the window can show.
    /// </summary>
    public static class MoreLayer
    {
        private static ViewModel MapsDb => DefaultTables.DbOperations?.StandardDb(DefaultDbs.DbType.Maps);

        private static List<MapItem> Maps()
        {
            var db = MapsDb;
            return db == null ? new List<MapItem>() : db.GetCategories(eDatatypes.Map).SelectMany(db.GetMarks).OfType<MapItem>().ToList();
        }

        /// <summary>
        /// The layer of the name: the map of that name in the standard maps database; a new map of
        /// that name when it holds none.
        /// </summary>
        public static IMarkEx GetLayer(string a_name)
        {
            var map = Maps().FirstOrDefault(m => m.Name == a_name);
            return new MapEx(map ?? new MapItem { Name = a_name }, map == null ? null : MapsDb);
        }

        /// <summary>
        /// A menu of the maps of the standard maps database at the control, those in the map
        /// window checked; a click adds the map to the window or takes it away.
        /// </summary>
        public static void emd(Control a_control, IMapControlQvm3 a_map)
        {
            var loaded = a_map.GetLoadedMarks(eDatatypes.Map);
            var menu = new ContextMenu();
            foreach (var map in Maps())
            {
                var shown = loaded.FirstOrDefault(m => m.Mark.Id == map.Id && m.Viewmodel == MapsDb);
                var item = new CheckMenuItem { Text = map.Name, Checked = shown != null };
                item.Click += async (s, e) =>
                {
                    if (shown != null)
                        a_map.RemoveMark(shown);
                    else
                        await a_map.AddMark(new MapEx(map, MapsDb));
                };
                menu.Items.Add(item);
            }
            Show(menu, a_control);
        }

        /// <summary>
        /// A menu of the world modes at the control, the window's one checked; a click sets it.
        /// </summary>
        public static void Ems(Control a_control, IMapControlQvm3 a_map)
        {
            var menu = new ContextMenu();
            foreach (Worldmodes mode in Enum.GetValues(typeof(Worldmodes)))
            {
                var item = new RadioMenuItem { Text = mode.ToString(), Checked = a_map.Worldmode == mode };
                item.Click += (s, e) => a_map.Worldmode = mode;
                menu.Items.Add(item);
            }
            Show(menu, a_control);
        }

        private static void Show(ContextMenu a_menu, Control a_control)
        {
            if (a_menu.Items.Count == 0)
                return;
            a_menu.Show(a_control);
        }
    }
}
