/*
 * Keeps one client's record as JSON-mapped properties: auth strings, a fingerprint, a module list,
 * client and device ids, a customer number and verification state. Instances come from createNew,
 * from fromJSON, or from the older nested-array format in fromOldWindowsFormat. verify sets
 * Verified from the ids and stamps the time, and verifyTimeout uses that stamp to report when
 * checking is due again. toJSON writes the record back, and ToString and toPrfsLine render it as
 * text.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Wj {
    public partial class Jj3 {
	    private string _Auth64;
	    
	    [Newtonsoft.Json.JsonProperty("Auth64")]
	    public string Auth64 {
		    get => this._Auth64;
		    set {
			    this._Auth64 = value;
		    }
	    }

	    private string _AuthEr64;

	    [Newtonsoft.Json.JsonProperty("AuthEr64")]
	    public string AuthEr64 {
		    get => this._AuthEr64;
		    set {
			    this._AuthEr64 = value;
		    }
	    }

	    private string _Fingerprint;

	    [Newtonsoft.Json.JsonProperty("Fingerprint")]
	    public string Fingerprint {
		    get => this._Fingerprint;
		    set {
			    this._Fingerprint = value;
		    }
	    }

	    private List<Uc> _Modules;

	    [Newtonsoft.Json.JsonProperty("Modules")]
	    public List<Uc> Modules {
		    get => _Modules;
		    set => _Modules = value;
	    }

	    /// <summary>
	    /// Drops modules whose ActivationStatus is Useless; Modules is replaced only when at least
	    /// one was removed, otherwise the same list instance stays.
	    /// </summary>
	    public void filterEmptys() {
		    List<Uc> filteredModules = (from m in this.Modules
								where m.ActivationStatus != QvxUserShared.User.ModuleActivationStatus.Useless
								select m).ToList<Uc>();

		    if (filteredModules.Count < this.Modules.Count)
			    this.Modules = filteredModules;
	    }
	    
	    private string _Clientname;

	    [Newtonsoft.Json.JsonProperty("Clientname")]
	    public string Clientname {
		    get => this._Clientname;
		    set {
			    this._Clientname = value;
		    }
	    }

	    private DateTime _DateCreated;

	    [Newtonsoft.Json.JsonProperty("DateCreated")]
	    public DateTime DateCreated {
		    get => this._DateCreated;
		    set {
			    this._DateCreated = value;
		    }
	    }

	    private bool _Verified;

	    [Newtonsoft.Json.JsonProperty("Verified")]
	    public bool Verified {
		    get => this._Verified;
		    set {
				this._Verified = value;
		    }
	    }

	    private DateTime _DateLastVerified;

	    [Newtonsoft.Json.JsonProperty("DateLastVerified")]
	    public DateTime DateLastVerified {
		    get => this._DateLastVerified;
		    set {
			    this._DateLastVerified = value;
		    }
	    }

	    private int _ClientId;

	    [Newtonsoft.Json.JsonProperty("ClientId")]
	    public int ClientId {
		    get => this._ClientId;
		    set {
			    this._ClientId = value;
		    }
	    }

	    private int _DeviceId;

	    [Newtonsoft.Json.JsonProperty("DeviceId")]
	    public int DeviceId {
		    get => this._DeviceId;
		    set {
			    this._DeviceId = value;
		    }
	    }

	    /// <summary>
	    /// Both ids must be positive: ClientId 5 with DeviceId 0 gives Verified false and leaves
	    /// DateLastVerified at its earlier value.
	    /// </summary>
	    public void verify() {

		    this.Verified = this.ClientId > 0 && this.DeviceId > 0;

		    if (this.Verified)
			    this.DateLastVerified = DateTime.Now;
	    }
	    
	    private int _JtlKunde;

	    [Newtonsoft.Json.JsonProperty("JtlKunde")]
	    public int JtlKunde {
		    get => this._JtlKunde;
		    set {
			    this._JtlKunde = value;
		    }
	    }

	    /// <summary>
	    /// Unverified records always count as timed out; otherwise more than 10 days, fractional,
	    /// since DateLastVerified in local time do, so 10.5 days gives true and 9 days false.
	    /// </summary>
	    public bool verifyTimeout() {
		    if (!this.Verified)
			    return true;
		    
		    TimeSpan tso = DateTime.Now - this.DateLastVerified;

		    if (tso.TotalDays > 10) {
				return true;
		    }
		    
		    return false;
	    }

	    public static Jj3 createNew(object Fingerprint) {
		    
		    // The argument is cast to string, so a non-string value throws; Modules stays null
		    // here, unlike the records built by fromJSON.
		    return new Jj3{DateCreated = DateTime.Now, DateLastVerified = default(DateTime), Fingerprint = (string)Fingerprint};
	    }

	    public static Jj3 fromJSON(object JSON) {
		    
		    // Null or empty input gives a fresh record with an empty module list rather than null.
		    if (string.IsNullOrEmpty((string) JSON))
			    return new Jj3{Modules = new List<Uc>()};
		
		    Jj3 _prefsOuter = new Jj3{Modules = new List<Uc>()};

		    // Any exception or a null result from deserialising keeps the empty fallback record,
		    // so callers never receive null.
		    try {
			    Jj3 ul = LanraVia.HelperX.DeserialiseJsonString<Jj3>((string)JSON, false);

			    if (ul != null) {
					_prefsOuter = ul;
				}
		    } catch (Exception) {
			    // ignored
		    }
		
		    return _prefsOuter;
	    }

	    public string toJSON() {
		    // DefaultValueHandling.Ignore omits default values such as ClientId 0, Verified false
		    // or null strings; reading back through fromJSON restores them as defaults.
		    return LanraVia.HelperX.SerialiseJsonString<Jj3>(this, false, Newtonsoft.Json.Formatting.None, Newtonsoft.Json.DefaultValueHandling.Ignore);
	    }

	    /// <summary>
	    /// Expects a JSON array of string arrays: row 0 holds the client name in its first element,
	    /// each later row holds article number, serial and name.
	    /// </summary>
	    public static Jj3 fromOldWindowsFormat(object JSON) {

		    Jj3 _prefs = new Jj3{Modules = new List<Uc>()};
		    
		    // Both variables point to one object, so if an exception strikes mid-loop, the name
		    // and the modules added so far are still returned.
		    Jj3 _prefsOuter = _prefs;

		    try {
				var _l = Newtonsoft.Json.JsonConvert
					.DeserializeObject<List<List<string>>>((string)JSON);

			    if (_l != null && _l.Count > 0 && _l[0] != null) {
				    _prefs.Clientname = _l[0][0];

				    // Any record read with a first row is marked verified, with no id check and no
				    // DateLastVerified stamp.
				    _prefs.Verified = true;

				    int i = 1;
				    // Starts at 1 because row 0 carries only the client name.
				    for (; i < _l.Count; ++i) {
					    _prefs.Modules.Add(new Uc{QvArticleNo = _l[i][0], Serial = _l[i][1], Name = _l[i][2]});

				    }
			    }
			    
				_prefsOuter = _prefs;
				
		    } catch (Exception) {
			    // ignored
		    }
		    
		    return _prefsOuter;
	    }
	    
	    /// <summary>
	    /// Puts the client name and then each module's s2() text together, with a newline as the
	    /// separator passed to AddToString.
	    /// </summary>
	    public override string ToString() {
		    string s = string.Empty;

		    LanraVia.HelperX.AddToString(ref s, Environment.NewLine, Clientname);

		    foreach (Uc m in this.Modules) {
			    LanraVia.HelperX.AddToString(
				    ref s,
				    Environment.NewLine,
				    m.s2());
		    }

		    return s;
	    }

	    /// <summary>
	    /// Returns an empty string unless DeviceId or ClientId is positive; with DeviceId 0,
	    /// ClientId 7 and JtlKunde 3 it gives ", DeviceId = 0, ClientId = 7, JtlKunde = 3".
	    /// </summary>
	    public string toPrfsLine() {
		    if (this.DeviceId > 0)
			    return ", DeviceId = " + this.DeviceId + ", ClientId = " + this.ClientId + ", JtlKunde = " + this.JtlKunde;
		    else if (this.ClientId > 0)
			    return ", DeviceId = " + this.DeviceId + ", ClientId = " + this.ClientId + ", JtlKunde = " + this.JtlKunde;
		    else return "";
	    }
	    /// <summary>
	    /// Builds the same text under the same conditions as toPrfsLine.
	    /// </summary>
	    public string toPrfsLineE() {
		    if (this.DeviceId > 0)
			    return ", DeviceId = " + this.DeviceId + ", ClientId = " + this.ClientId + ", JtlKunde = " + this.JtlKunde;
		    else if (this.ClientId > 0)
			    return ", DeviceId = " + this.DeviceId + ", ClientId = " + this.ClientId + ", JtlKunde = " + this.JtlKunde;
		    else return "";
	    }
	    
	    private string _Mashinename;

	    [Newtonsoft.Json.JsonProperty("Mashinename")]
	    public string Mashinename {
		    get => this._Mashinename;
		    set {
			    this._Mashinename = value;
		    }
	    }
    }
}
