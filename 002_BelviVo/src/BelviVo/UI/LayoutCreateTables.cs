using Eto.Drawing;
using Eto.Forms;


using System.Collections.Generic ;
using LanraVia;
using LanraVia.Db;
using static LanraVia.Db.EnumsConsts;
using QvLoc.Resources; 		// for messages
using Wj;						//obfuscation

namespace BelviVo.UI
{
    //
    // *** W A R N I N G : this Class is not thread safe !!! ***
    //
	
	/// <summary>
	/// Displays a list ofQV Tables this package / program is capable of creating
	/// data for, and let's the user check one or more of them (or none), with an 
	/// option to rename the output table in QlikView or whatever application this data is displayed in.
	/// </summary>
	public class LayoutCreateTables : StackLayout {
		private List<CheckboxTextbox<eDatatypes>> chkTables;

		/// <summary>
		/// One row for each kind of record table; the tables given are checked, and
		/// DT_PREDEFINED (nothing chosen yet) checks them all.
		/// </summary>
		public LayoutCreateTables(eDatatypes tables) {
			Spacing = 3;
			chkTables = new List<CheckboxTextbox<eDatatypes>>();
			eDatatypes all = 0;
			foreach (var etyp in new[] { eDatatypes.Waypoint, eDatatypes.Route, eDatatypes.Track, eDatatypes.Map, eDatatypes.Photo, eDatatypes.Drawing, eDatatypes.Project }) {
				var line = newLine(etyp);
				chkTables.Add(line);
				Items.Add(line);
				if (line.Enabled)
					all |= etyp;
			}
			Selected = tables == eDatatypes.DT_PREDEFINED ? all : tables;
		}
		
		private CheckboxTextbox<eDatatypes> newLine(eDatatypes etyp) {
			int textW = 100;
			int boxW = 200;
			var res = new CheckboxTextbox<eDatatypes>(etyp, DbHelper.DatatypesToString(etyp), 
				DbHelper.NewTableName(etyp), textW, boxW);
			
			if (EnumsConsts.PackageAndIsComingSoon(etyp)==true) {
				// Disabling the whole row stops the user from checking a table marked as coming
				// soon.
				res.Enabled = false;
				
				res.Checkbox.Text = res.Checkbox.Text.TogglePrefix(SJ0.Q903(6594), true);
			}
			return res;
		}
		
		public Dictionary<eDatatypes, string> NewTableNames {
		get {
		  	Dictionary<eDatatypes, string> res = new Dictionary<eDatatypes, string>() ;
		  	foreach(var td in chkTables) {
				// Value throws if Checked is null.
				if (td.Checkbox.Checked.Value == true) {
					// Add throws on a duplicate key, so each eDatatypes value must appear in only
					// one row.
					res.Add(td.Data, td.Textbox.Text);
				}
		  	}
		return res ;
		}}
		
		public eDatatypes Selected {
			get{
				eDatatypes etyp = 0;
				foreach(var td in chkTables) {
					if (td.Checkbox.Checked.Value == true) {
						// Each Data value is OR-ed in as a flag, so the result combines every
						// checked table; with nothing checked it is 0.
						etyp |= td.Data;
					}
				}
				return etyp ;
			}
			set {
				foreach(var td in chkTables) {
					// The setter overwrites every checkbox, including disabled ones, so unset
					// flags clear their boxes.
					td.Checkbox.Checked = HelperX.IsFlagSet((int)value, (int)td.Data);
				}
			}
		}
	}
}
