/*
 * Checks and maintains device activation records for a client's modules. It builds query objects
 * with selected fields, joins and filter clauses, then runs them through XK0. XK0 splits each
 * query object into a query string and parameters and passes them to jKc. KFE walks the distinct
 * device ids gathered by yK6 and loads each device record through oFe. qKi reloads a device
 * record, saves it with oKl and, when asked, refreshes its master code through a bounded retry
 * loop. String values embedded in filter text pass through QuoteSqlValue.
 */
#pragma warning disable CS0105
using System;
using System.Threading.Tasks;
using LanraVia.User;
using QvxUserShared;
using QvxUserShared.User;
using System.Collections.Generic;
using System.Linq;
namespace Wj
{
	internal partial class P7B
	{
		private static object zKh = SJ0.Q903(7964);

		private static object xKa = SJ0.Q903(8038);

		/// <summary>
		/// The first device that is not skipped decides the result. Blocked gives 4, and this is
		/// checked before master status. A failed dFW gives 0, and a passing one gives 3. Master
		/// devices whose jKc status is 1 or 3 are skipped. Example: ids [5, 7], where 5 is a master
		/// with status 1 and 7 passes dFW, gives 3. An empty id list also gives 3.
		/// </summary>
		internal static async Task<int> KFE(object auth, int clientid)
		{
			Authentification Authentification = (Authentification)auth;
			List<Uc> modules = await GetClientOrders(clientid);
			List<int> deviceids = yK6(modules);
			foreach (int item in deviceids)
			{
				L76 devicerecord = await oFe(item, Authentification.MachineName);
				if (devicerecord.Blocked)
				{
					return 4;
				}
				if (devicerecord.Masterdevice)
				{
					int mstatus = await jKc(devicerecord.Mastercode, devicerecord.DataCheck);
					if (mstatus == 1 || mstatus == 3)
					{
						continue;
					}
				}
				if (!await dFW(devicerecord, Authentification))
				{
					return 0;
				}
				break;
			}
			return 3;
		}

		/// <summary>
		/// Collects device ids without duplicates, in first-seen order. Empty modules give an empty
		/// list.
		/// </summary>
		internal static List<int> yK6(List<Uc> modules)
		{
			List<int> deviceids = new List<int>();
			foreach (Uc module in modules)
			{
				foreach (l7I activation in module.Activations)
				{
					if (!deviceids.Contains(activation.DeviceId))
					{
						deviceids.Add(activation.DeviceId);
					}
				}
			}
			return deviceids;
		}

		internal static async Task<Uc> PFz(object a)
		{
			L76 devicerecord = (L76)a;
			Uc uc = new Uc();
			uc.Modulequery.Type = 1;
			uc.Modulequery.FieldsToSelect = selectfields;
			uc.Modulequery.Joins = joins;
			joins wl = await sK0();
			wl.Projember1234 = "a.ArticleNo = b.ArticleNo";
			// The product number is escaped before being embedded, so O'Neil becomes O''Neil
			// inside the literal.
			string query = "(a.Aborted=0 OR a.DataMaintence=1) AND (b.Aborted=0) AND b.ProductNo = '" + QuoteSqlValue(devicerecord.ProductNo) + "'";
			uc.Modulequery.Filter.Clauses.Add(new EntryClause(LogicOP.And, query));
			// Any negative count from XK0 makes the method return null.
			int num = await XK0(uc);
			if (num < 0)
			{
				return null;
			}
			return uc;
		}

		internal static async Task<L76> oFe(object a, object b)
		{
			jM deviceid = (jM)a;
			string creator = (string)b;
			L76 devicerecord = new L76();
			devicerecord.DeviceId = deviceid;
			devicerecord.Modulequery.Type = 1;
			devicerecord.Modulequery.FieldsToSelect.Add(new Ur { FieldName = "*" });
			// Restricts the lookup to non-deleted rows for this machine name and device id.
			string finalquery = "(a.Deleted=0) AND b.MachineName = '" + QuoteSqlValue(creator) + "' AND b.DeviceID = " + deviceid;
			devicerecord.Modulequery.Filter.Clauses.Add(new EntryClause(LogicOP.And, finalquery));
			await XK0(devicerecord);
			ai(devicerecord);
			return devicerecord;
		}

		private static async Task<L76> jK7(object a)
		{
			jM deviceid = (jM)a;
			L76 devicerecord = new L76();
			devicerecord.DeviceId = deviceid;
			devicerecord.Modulequery.Type = 1;
			devicerecord.Modulequery.FieldsToSelect.Add(new Ur { FieldName = "*" });
			// Unlike oFe, there is no machine-name restriction here. Rows flagged Debitorside are
			// returned even when deleted.
			string finalquery = "(a.Deleted=0 OR a.Debitorside=1) AND b.DeviceID = " + deviceid;
			devicerecord.Modulequery.Filter.Clauses.Add(new EntryClause(LogicOP.And, finalquery));
			await XK0(devicerecord);
			ai(devicerecord);
			return devicerecord;
		}

		internal static async Task<string> WKF(object a, object b, object c)
		{
			string serialno = (string)a;
			string qvarticleno = (string)b;
			Uc uc = new Uc();
			uc.Modulequery.Type = 1;
			uc.Modulequery.FieldsToSelect = selectfields;
			uc.Modulequery.Joins = joins;
			joins localWl = await sK0();
			localWl.Projupload = "a.ArticleNo = b.ArticleNo";
			uc.Modulequery.Filter.Clauses.Add(new EntryClause(LogicOP.And, "(CHAR_LENGTH(b.QVArticleNo) > 3 AND (a.Aborted = 0 OR a.DataMaintence=1) AND b.Aborted = 0)"));
			uc.Modulequery.Filter.Clauses.Add(mAndpFxpj(new EntryClause(LogicOP.And, $"b.ProductNo = '{QuoteSqlValue(serialno)}'")));
			int num = await XK0(uc);
			if (num < 0)
			{
				return null;
			}
			// When ПlTG is false, qvarticleno must have at least four characters. For example,
			// "ABCD1234" gives suburl "/ABCD".
			string suburl = (ПlTG(uc) ? string.Empty : $"/{qvarticleno.Substring(0, 4)}");
			return await YFL(suburl, uc, (Jj3)c);
		}

		public static async Task<int> XK0(object a)
		{
			object module = a;
			KeyValuePair<string, string[]> moduleparts = bFu(module);
			string moduleQuery = moduleparts.Key;
			string[] array = moduleparts.Value;
			// dFr runs first on the query string. The first element of the parts array becomes
			// jKc's second argument.
			return await jKc(await dFr(moduleQuery), array[0]);
		}

		/// <summary>
		/// A clientid or deviceid of zero or below leaves that list untouched. A positive value
		/// replaces the list with a single entry, and a new activation starts with Status1 0. CFO
		/// runs in every case.
		/// </summary>
		private static async Task qK5(object a, int clientid, int deviceid)
		{
			Uc module = (Uc)a;
			if (clientid > 0)
			{
				module.Clients.Clear();
				module.Clients.Add(await TFi(clientid));
			}
			if (deviceid > 0)
			{
				l7I Activation = new l7I();
				Activation.ModuleId = module.Id;
				Activation.DeviceId = deviceid;
				Activation.Status1 = 0;
				module.Activations.Clear();
				module.Activations.Add(Activation);
			}
			await CFO(module);
		}

		/// <summary>
		/// Joins on module id and keeps rows with Status1 0, returning XK0's result.
		/// </summary>
		public static async Task<int> CKk()
		{
			Uc module = new Uc();
			module.Modulequery.FieldsToSelect.Add(new Ur { FieldName = "Id" });
			joins ql = await sK0();
			ql.Projupdate = "a.Id = b.ModuleId";
			module.Modulequery.Filter.Clauses.Add(new EntryClause(LogicOP.And, "b.Status1 = 0"));
			return await XK0(module);
		}

		/// <summary>
		/// Runs YKV, then JFt, and returns only CFO's result.
		/// </summary>
		public static async Task<int> RKT()
		{
			await YKV();
			await JFt();
			return await CFO();
		}

		private static async Task<Uc> XKP(object a)
		{
			string result = (string)a;
			Uc module = new Uc();
			module.Modulequery.Type = 1;
			module.Modulequery.FieldsToSelect = await cKK();
			joins wl = await sK0();
			wl.Projauth = "a.ArticleNo = b.ArticleNo";
			module.Modulequery.Joins = wl;
			EntryClause clause = new EntryClause(LogicOP.And, "b.ProductNo = '" + QuoteSqlValue(result) + "'");
			module.Modulequery.Filter.Clauses.Add(clause);
			// Only -1 rejects the module here; other negative results still return it, unlike PFz.
			if (await XK0(module) != -1)
			{
				return module;
			}
			return null;
		}

		internal static async Task qKi(int deviceid, bool ok)
		{
			L76 devicerecord = await jK7(deviceid);
			// Debitorside is cleared before the first save, so jK7's looser filter finds this
			// record as a normal row afterwards.
			devicerecord.Debitorside = false;

			int result = await oKl(devicerecord);
			// The master-code refresh happens only when the save returns 1 and the caller passed
			// ok.
			if (result == 1 && ok)
			{
				string newmastercode = string.Empty;
				if (devicerecord.CheckMaster && !string.IsNullOrEmpty(devicerecord.Mastercode))
				{
					// retries starts at 1, so at most four passes run (1 to 4). When ZEL returns
					// zero or more, retries becomes 5 and the increment ends the loop.
					// newmastercode keeps the last response code that differed from the stored
					// one.
					int retries = 1;
					do
					{
						Uc personaldata = await PFz(devicerecord);
						MasterCodes.MasterResponseData data = McL(devicerecord, personaldata.ArticleNo, default, 9, a71.BasaJI, false);
						data.checkforupdates = false;
						await VKs(Promise.HTTP_addr, Promise.resttonowsamdata, data);
						data = null;
						if (MasterCodes.ResponseData != null && MasterCodes.ResponseData.result && MasterCodes.ResponseData.mastercode != devicerecord.Mastercode)
						{
							newmastercode = MasterCodes.ResponseData.mastercode;
						}
						if (await ZEL() >= 0)
						{
							retries = 5;
						}
						int num = await rKB();
						retries++;
					}
					while (retries < 5);
					if (!string.IsNullOrEmpty(newmastercode))
					{
						devicerecord.Mastercode = newmastercode;
						devicerecord.DataCheck = MasterCodes.ResponseData.datacheck;
						// Masterdevice is cleared only when the response carries neither a master
						// code nor a data check.
						if (string.IsNullOrEmpty(MasterCodes.ResponseData.mastercode) && string.IsNullOrEmpty(MasterCodes.ResponseData.datacheck))
						{
							devicerecord.Masterdevice = false;
						}
						else
						{
							devicerecord.Masterdevice = true;
						}
						devicerecord.CheckMaster = false;
						devicerecord.CheckRemote = false;
						result = await oKl(devicerecord);
					}
				}
				else if (devicerecord.Masterdevice && devicerecord.CheckRemote)
				{
					devicerecord.CheckRemote = false;

					result = await oKl(devicerecord);
				}
			}
		}

		internal static async Task<string> KKr(object a, object b)
		{
			var (query, data) = ((string)a, (string)b);
			// PFN is queried first only to test for null data. The lines then come from a separate
			// p20 call, joined with newlines.
			string result = ((await PFN<iWQ>(query, data)).data == null) ? string.Empty : string.Join("\n", from x in (await p20<iWQ>(query, data)).data
				select x.data);
			return result;
		}

		private static async Task<T> VKA<T>(object a, object b)
		{
			var (query, data) = ((string)a, (string)b);
			return await LTy<T>(query, data);
		}

		internal static async Task<int> jKc(object a, object b)
		{
			var (query, data) = ((string)a, (string)b);
			return await SKu(query, data);
		}

		/// <summary>
		/// Null becomes empty. Backslashes are doubled and single quotes doubled, so a\b'c becomes
		/// a\\b''c.
		/// </summary>
		private static string QuoteSqlValue(string value)
		{
			return (value ?? string.Empty).Replace("\\", "\\\\").Replace("'", "''");
		}

	}
}
#pragma warning restore CS0105
