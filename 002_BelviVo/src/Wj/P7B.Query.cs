using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LanraVia;
using LanraVia.User;

namespace Wj
{
	/// <summary>
	/// The query layer of the licence-server client. A query goes to the server as the JSON of
	/// its Modulequery with the JSON of the record as data (ValidateLicenseInner); the server's
	/// addresses are hidden strings, so here every request fails, which the callers read as no
	/// licence: -1, null or an empty reply.
	/// </summary>
	internal partial class P7B
	{
		/// <summary>
		/// A reply that holds a list of records.
		/// </summary>
		internal class Reply<T>
		{
			public List<T> data { get; set; }
		}

		/// <summary>
		/// The fields read from the module table (a) when a module is looked up.
		/// </summary>
		private static readonly List<Ur> selectfields = new List<Ur> { new Ur { FieldName = "a.*" } };

		/// <summary>
		/// The join conditions of the module queries; sK0 hands them out to be set.
		/// </summary>
		private static readonly joins joins = new joins ();

		private static Task<joins> sK0()
		{
			return Task.FromResult (joins);
		}

		private static Task<List<Ur>> cKK()
		{
			return Task.FromResult (new List<Ur> (selectfields));
		}

		/// <summary>
		/// A clause whose text is kept together in parentheses when it is joined to others.
		/// </summary>
		private static EntryClause mAndpFxpj(EntryClause clause)
		{
			return new EntryClause (clause.Op, "(" + clause.Clause + ")");
		}

		/// <summary>
		/// After a device record was loaded its query is done: a fresh one is ready for the next.
		/// </summary>
		private static void ai(L76 devicerecord)
		{
			devicerecord.Modulequery = new Modulequery ();
		}

		/// <summary>
		/// The query of a module or a device record and its data: the JSON of the query both
		/// records carry and the JSON of the record.
		/// </summary>
		private static KeyValuePair<string, string[]> bFu(object module)
		{
			string query = HelperX.SerialiseJsonStringFull (module is L76 device ? device.Modulequery : ((Uc)module).Modulequery);
			return new KeyValuePair<string, string[]> (query, new[] { HelperX.SerialiseJsonStringFull (module) });
		}

		private static Task<string> dFr(string moduleQuery)
		{
			return Task.FromResult (moduleQuery);
		}

		/// <summary>
		/// True when the lookup found no module, so the serial is not a product with a sub path.
		/// </summary>
		private static bool ПlTG(Uc module)
		{
			return module.Id <= 0;
		}

		/// <summary>
		/// Adds the module of a submitted serial to the licence record and registers it for this
		/// client and device; returns the module's line, or an empty text when nothing was found.
		/// The module still needs its activation to count.
		/// </summary>
		private static async Task<string> YFL(string suburl, Uc module, Jj3 personaldata)
		{
			if (ПlTG (module))
				return string.Empty;
			module.DownloadLink += suburl;
			if (personaldata.Modules == null)
				personaldata.Modules = new List<Uc> ();
			if (!personaldata.Modules.Contains (module))
				personaldata.Modules.Add (module);
			await oKK (module, personaldata.ClientId, personaldata.DeviceId, personaldata.Modules);
			return module.s2 ();
		}

		/// <summary>
		/// The client a module is given to; only its id is sent.
		/// </summary>
		private static Task<a7O> TFi(int clientid)
		{
			return Task.FromResult (new a7O { Id = clientid });
		}

		/// <summary>
		/// Saves a module; returns its id, or -1.
		/// </summary>
		private static Task<int> CFO(Uc module)
		{
			module.Modulequery.Type = 0;
			return XK0 (module);
		}

		/// <summary>
		/// Saves the modules still waiting (CKk finds them); returns their count, or -1.
		/// </summary>
		private static Task<int> CFO()
		{
			return CKk ();
		}

		/// <summary>
		/// The two steps of a full refresh before the save: activations and clients.
		/// </summary>
		private static Task YKV()
		{
			return SKu (HelperX.SerialiseJsonStringFull (new Modulequery { Type = 1 }), string.Empty);
		}

		private static Task JFt()
		{
			return SKu (HelperX.SerialiseJsonStringFull (new Modulequery { Type = 1, Joins = joins }), string.Empty);
		}

		/// <summary>
		/// Saves a device record; returns 1 when it was saved.
		/// </summary>
		private static Task<int> oKl(L76 devicerecord)
		{
			devicerecord.Modulequery.Type = 0;
			return SKu (HelperX.SerialiseJsonStringFull (devicerecord.Modulequery), HelperX.SerialiseJsonStringFull (devicerecord));
		}

		/// <summary>
		/// Saves an activation; returns its new id, or -1.
		/// </summary>
		private static Task<int> YKd(l7I activation)
		{
			return SKu (HelperX.SerialiseJsonStringFull (new Modulequery ()), HelperX.SerialiseJsonStringFull (activation));
		}

		/// <summary>
		/// Gives the modules back: their activation on this device is removed and they are saved.
		/// </summary>
		internal static async Task OKb(List<Uc> modules)
		{
			foreach (Uc module in modules.Where (m => m?.Activation != null))
			{
				module.Activations.Remove (module.Activation);
				module.Activation = null;
				module.ActivationStatus = QvxUserShared.User.ModuleActivationStatus.NotActivated;
				await CFO (module);
			}
		}

		/// <summary>
		/// True when the record (a device record or the licence record) belongs to this computer
		/// and the sign-in is complete.
		/// </summary>
		internal static Task<bool> dFW(object record, object auth)
		{
			string fingerprint = record is L76 device ? device.Fingerprint : (record as Jj3)?.Fingerprint;
			return Task.FromResult (kFH.L50 (fingerprint) && ((Authentification)auth).IsOk);
		}

		/// <summary>
		/// The request of a new master code for a device.
		/// </summary>
		private static MasterCodes.MasterResponseData McL(L76 devicerecord, string articleNo, string data, int kind, a71 app, bool checkforupdates)
		{
			return new MasterCodes.MasterResponseData { mastercode = devicerecord.Mastercode, datacheck = data ?? devicerecord.DataCheck, checkforupdates = checkforupdates };
		}

		/// <summary>
		/// Sends the master code request; the answer (or null) becomes MasterCodes.ResponseData.
		/// </summary>
		private static async Task VKs(Promise address, Promise endpoint, MasterCodes.MasterResponseData data)
		{
			MasterCodes.ResponseData = await LTy<MasterCodes.MasterResponseData> (endpoint.ToString (), HelperX.SerialiseJsonStringFull (data));
		}

		/// <summary>
		/// Confirms the master code answer; 0 or more when the server took it.
		/// </summary>
		private static Task<int> ZEL()
		{
			return MasterCodes.ResponseData == null ? Task.FromResult (-1) : SKu (Promise.resttonowsamdata.ToString (), HelperX.SerialiseJsonStringFull (MasterCodes.ResponseData));
		}

		/// <summary>
		/// Forgets the last master code answer.
		/// </summary>
		private static Task<int> rKB()
		{
			MasterCodes.ResponseData = null;
			return Task.FromResult (0);
		}

		/// <summary>
		/// The server's reply read as a number (an id or a count); -1 when the request fails.
		/// </summary>
		private static async Task<int> SKu(string query, string data)
		{
			try
			{
				string reply = await ValidateLicenseInner (query, data);
				return int.TryParse (reply?.Trim (), out int n) ? n : -1;
			}
			catch (Exception)
			{
				return -1;
			}
		}

		/// <summary>
		/// The server's reply read as JSON; default when the request fails.
		/// </summary>
		private static async Task<T> LTy<T>(string query, string data)
		{
			try
			{
				return HelperX.DeserialiseJsonString<T> (await ValidateLicenseInner (query, data), false);
			}
			catch (Exception)
			{
				return default;
			}
		}

		/// <summary>
		/// The server's reply as a list of records; a reply without data when the request fails.
		/// </summary>
		private static async Task<Reply<T>> p20<T>(string query, string data)
		{
			return new Reply<T> { data = await LTy<List<T>> (query, data) };
		}

		private static Task<Reply<T>> PFN<T>(string query, string data)
		{
			return p20<T> (query, data);
		}
	}
}
