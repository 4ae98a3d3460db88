/*
 * Holds one device's record for JSON exchange through Newtonsoft.Json: an id, created and updated
 * times, a fingerprint, the machine name, the OS and the language. Each property simply reads and
 * writes its own backing field.
 */
using System;

using Newtonsoft.Json;

namespace Wj {
	public partial class L76 
	{
		int id;
		[JsonProperty ("Id")]
		public int Id { get { return id;} set {id = value;}}
		DateTime created;
		[JsonProperty ("Created")]
		public DateTime Created { get { return created;} set {created = value;}}
		DateTime updated;
		[JsonProperty ("Updated")]
		public DateTime Updated { get { return updated;} set {updated = value;}}
		string fingerprint;
		[JsonProperty ("Fingerprint")]
		public string Fingerprint { get { return fingerprint;} set {fingerprint = value;}}
		string machineName;
		/// <summary>
		/// The JSON key comes from this attribute and not from the field name, so "Mashinename"
		/// must stay spelled as it is to match existing payloads.
		/// </summary>
		[JsonProperty ("Mashinename")]
		public string Mashinename { get { return machineName;} set {machineName = value;}}
		string os;
		[JsonProperty ("Os")]
		public string Os { get { return os;} set {os = value;}}
		string lang;
		[JsonProperty ("Lang")]
		public string Lang { get { return lang;} set {lang = value;}}
		bool flag;
		/// <summary>
		/// JsonIgnore keeps UKy out of both serialising and deserialising, so it only lives in
		/// memory.
		/// </summary>
		[JsonIgnore]
		public bool UKy { get { return flag;} set {flag = value;}}
		// end of class
	}
}
