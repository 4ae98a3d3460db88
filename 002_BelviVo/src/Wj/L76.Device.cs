using System.Collections.Generic;
using LanraVia.User;
using Newtonsoft.Json;

namespace Wj
{
	/// <summary>
	/// The device's licence fields and the query that loads or saves the record.
	/// </summary>
	public partial class L76
	{
		/// <summary>
		/// The machine ids the record belongs to.
		/// </summary>
		[JsonIgnore]
		public jM DeviceId { get; set; }

		[JsonProperty ("ProductNo")]
		public string ProductNo { get; set; }

		[JsonProperty ("Blocked")]
		public bool Blocked { get; set; }

		/// <summary>
		/// A master device holds a master code, checked against its data check.
		/// </summary>
		[JsonProperty ("Masterdevice")]
		public bool Masterdevice { get; set; }

		[JsonProperty ("Mastercode")]
		public string Mastercode { get; set; }

		[JsonProperty ("DataCheck")]
		public string DataCheck { get; set; }

		/// <summary>
		/// The master code is to be fetched anew (CheckMaster) or confirmed remotely (CheckRemote).
		/// </summary>
		[JsonProperty ("CheckMaster")]
		public bool CheckMaster { get; set; }

		[JsonProperty ("CheckRemote")]
		public bool CheckRemote { get; set; }

		/// <summary>
		/// Set by the shop side: the record is kept even when deleted.
		/// </summary>
		[JsonProperty ("Debitorside")]
		public bool Debitorside { get; set; }

		/// <summary>
		/// The default modules of the device.
		/// </summary>
		[JsonProperty ("Values")]
		public List<Uc> Values { get; set; }

		[JsonIgnore]
		public Modulequery Modulequery { get; set; } = new Modulequery ();
	}
}
