/*
 * Holds one module record read and written through Newtonsoft.Json, with its activations, and
 * derives its expiry and activation state from them. Ew is the central step: it clears the
 * per-device state, drops pending activations through vB, adjusts MaxUsage, then sets
 * ActivationStatus by checking, in order, the lock, existing activations, the device's client,
 * capacity and the other modules passed in. Predicates such as Pj, wO, G99, Do, d9K and w95 then
 * read that status and Expires, so they reflect the last Ew call. RS appends an activation marked
 * Status 6, which the next vB pass removes along with one other activation from the same device.
 * Expiry runs from the earliest Status 0 activation, or Created, for UsageDays plus LeftoverDays.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using System.Collections.Generic;
using LanraVia.Localization;
using QvxUserShared;

namespace Wj {
    public partial class Uc : IEquatable<Uc> {
        int _id;
        /// <summary>
        /// Get or set Id
        /// </summary>
        [JsonProperty("Id")]
        public int Id {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return _id; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { _id = value; }
        }

        DateTime _updated;
        /// <summary>
        /// Get or set Updated
        /// </summary>
        [JsonProperty("Updated")]
        public DateTime Updated {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return _updated; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { _updated = value; }
        }

        DateTime _created;
        /// <summary>
        /// Get or set Created
        /// </summary>
        [JsonProperty("Created")]
        public DateTime Created {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return _created; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { _created = value; }
        }

        int _clientId;
        /// <summary>
        /// Get or set ClientId
        /// </summary>
        [JsonProperty("ClientId")]
        public int ClientId {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return _clientId; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { _clientId = value; }
        }

        string _serial;
        /// <summary>
        /// Get or set Serial
        /// </summary>
        [JsonProperty("Serial")]
        public string Serial {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return _serial; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { _serial = value; }
        }

        string _qvArticleNo;
        /// <summary>
        /// Get or set QvArticleNo
        /// </summary>
        [JsonProperty("QvArticleNo")]
        public string QvArticleNo {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return _qvArticleNo; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { _qvArticleNo = value; }
        }

        /// <summary>
        /// Compared against the activation count in Ew, which may also rewrite it before that
        /// comparison.
        /// </summary>
        int _maxUsage;
        /// <summary>
        /// Get or set MaxUsage
        /// </summary>
        [JsonProperty("MaxUsage")]
        public int MaxUsage {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return _maxUsage; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { _maxUsage = value; }
        }


        /// <summary>
        /// Any nonzero value counts as locked in T9Q; Ew then reports NotAvailable before looking
        /// at activations.
        /// </summary>
        short _locked;
        /// <summary>
        /// Get or set Locked
        /// </summary>
        [JsonProperty("Locked")]
        public short Locked {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return _locked; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { _locked = value; }
        }

        /// <summary>
        /// Zero means no expiry: Expires returns default(DateTime), whose year is below 2000, so KY
        /// is true.
        /// </summary>
        int _usageDays;
        /// <summary>
        /// Get or set UsageDays
        /// </summary>
        [JsonProperty("UsageDays")]
        public int UsageDays {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return _usageDays; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { _usageDays = value; }
        }

        /// <summary>
        /// Added to UsageDays when computing Expires, so fractional days extend the expiry by part
        /// of a day.
        /// </summary>
        double _leftoverDays;
        /// <summary>
        /// Get or set LeftoverDays
        /// </summary>
        [JsonProperty("LeftoverDays")]
        public double LeftoverDays {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return _leftoverDays; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { _leftoverDays = value; }
        }

        string _downloadLink;
        /// <summary>
        /// Get or set DownloadLink
        /// </summary>
        [JsonProperty("DownloadLink")]
        public string DownloadLink {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return _downloadLink; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { _downloadLink = value; }
        }

        string _downloadInfo;
        /// <summary>
        /// Get or set DownloadInfo
        /// </summary>
        [JsonProperty("DownloadInfo")]
        public string DownloadInfo {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return _downloadInfo; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { _downloadInfo = value; }
        }

        string _name;
        /// <summary>
        /// Get or set Name
        /// </summary>
        [JsonProperty("Name")]
        public string Name {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                // Fills the name lazily from the article number when it is null or empty and
                // caches the result, so later reads skip the lookup until an empty value is set
                // again.
                if (string.IsNullOrEmpty(_name))
                    _name = jjF.C9u(QvArticleNo);
                return _name;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { _name = value; }
        }

        string _orderStatus;
        /// <summary>
        /// Get or set OrderStatus
        /// </summary>
        [JsonProperty("OrderStatus")]
        public string OrderStatus {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return _orderStatus; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { _orderStatus = value; }
        }

        QvxUserShared.User.ModuleActivationStatus _activationStatus;
        /// <summary>
        /// Get or set ActivationStatus
        /// </summary>
        [JsonProperty("ActivationStatus")]
        public QvxUserShared.User.ModuleActivationStatus ActivationStatus {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return _activationStatus; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { _activationStatus = value; }
        }

        /// <summary>
        /// Starts as an empty list from the constructor; bg can replace it with any list, including
        /// null, after which ActUsage and vB throw while fV falls back to Created.
        /// </summary>
        List<l7I> _activations;
        /// <summary>
        /// Get or set Activations
        /// </summary>
        [JsonProperty("Activations")]
        public List<l7I> Activations {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return _activations; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { _activations = value; }
        }

        /// <summary>
        /// Set by Ew to the activation matching the current device, and reset to null at the start
        /// of each Ew call; RS needs it non-null.
        /// </summary>
        l7I _activation;
        /// <summary>
        /// Get or set Activation
        /// </summary>
        [JsonProperty("Activation")]
        public l7I Activation {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return _activation; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { _activation = value; }
        }

        /// <summary>
        /// Set to true by bn and bg and cleared at the start of Ew.
        /// </summary>
        bool _activationsAssigned;

        public Uc() {
            // An empty list lets bn, ActUsage and vB work on a fresh instance before any data is
            // assigned.
            _activations = new List<l7I>();
        }

        /// <summary>
        /// Gives six specific article numbers a one-year default: UsageDays 0 becomes 365, while
        /// any nonzero value is kept.
        /// </summary>
        internal void kH() {
            string id = QvArticleNo;
            if (id == SJ0.Q903(5478) || id == SJ0.Q903(5494) || id == SJ0.Q903(5510) || id == SJ0.Q903(5526) || id == SJ0.Q903(5542) || id == SJ0.Q903(5558)) {
                if (UsageDays == 0) UsageDays = 365;
            }
        }
        /// <summary>
        /// Appends to the current list in place, unlike bg which swaps the whole list.
        /// </summary>
        public void bn(l7I activation) {
            _activationsAssigned = true;
            _activations.Add(activation);
        }
        public void bg(List<l7I> activations) {
            Activations = activations;
            _activationsAssigned = true;
        }
        /// <summary>
        /// Throws if Activation is null. The returned object is appended first and then given
        /// Status 6 and the current time, so the list entry carries that status; the next vB pass
        /// removes it.
        /// </summary>
        public l7I RS() {
            var started = Activation.xKB();
            bn(started);
            started.Status = 6;
            started.Created = DateTime.Now;
            return started;
        }
        /// <summary>
        /// Picks the earliest Status 0 activation by Created. Example: Status 0 activations created
        /// on days 5 and 2 yield day 2; with none, or a null list, the module's own Created is
        /// used.
        /// </summary>
        public DateTime fV() =>
            Activations == null ? Created :
            Activations.OrderBy(a => a.Created).FirstOrDefault(a => a.Status == 0) is l7I first ? first.Created : Created;
        /// <summary>
        /// Example: start day plus UsageDays 365 and LeftoverDays 10.5 gives an expiry 375.5 days
        /// after the start.
        /// </summary>
        public DateTime Expires =>
            UsageDays == 0 ? default :
            fV() + TimeSpan.FromDays(UsageDays + LeftoverDays);
        public int ActUsage => Activations.Count;
        /// <summary>
        /// Each pass removes one Status 6 activation and, if present, one activation from the same
        /// DeviceId with a different status. Example: A(6, device 1), B(0, device 1), C(0, device
        /// 2) leaves only C. The pass count is capped at 25 times the starting list size; an empty
        /// list gives a cap of 0 and returns at the first Find.
        /// </summary>
        public static void vB(object target) {
            var module = (Uc)target;
            int limit = module.Activations.Count * 25;
            int count = 0;
            while (true) {
                var started = module.Activations.Find(a => a.Status == 6);
                if (started == null) return;
                module.Activations.Remove(started);
                var other = module.Activations.Find(a => a.Status != started.Status && a.DeviceId == started.DeviceId);
                if (other != null) module.Activations.Remove(other);
                if (++count > limit) return;
            }
        }
        /// <summary>
        /// Runs vB first so pending Status 6 entries do not count toward capacity or device matches
        /// below.
        /// </summary>
        internal void Ew(Jj3 device, List<Uc> modules) {
            Uc module = this;
            string id = QvArticleNo;
            Activation = null;
            _activationsAssigned = false;
            vB(this);
            if (!module.AC()) {
                if (!jjF.E9O(id)) {
                    module.ActivationStatus = QvxUserShared.User.ModuleActivationStatus.Useless;
                    return;
                }
                // For the listed article numbers or UW modules the limit becomes 1; otherwise a
                // limit of 1 is raised to 2 and any other value is kept.
                if (id == SJ0.Q903(5588) || id == SJ0.Q903(5604) || module.AC() || module.UW())
                    module.MaxUsage = 1;
                else if (module.MaxUsage == 1) module.MaxUsage = 2;
            }
            // A locked module stops here with NotAvailable, whatever its activations hold.
            if (module.T9Q()) {
                module.ActivationStatus = QvxUserShared.User.ModuleActivationStatus.NotAvailable;
                return;
            }
            // With no activations, status depends on other modules: Available if any matching
            // module is Activated and has no expiry (KY), else NotActivated, Waiting or Error from
            // the order status.
            if (module.Activations.Count == 0) {
                if (modules.Any(m => {
                    if (!(jjF.r9m(m.QvArticleNo, id) && m.Pj())) return false;
                    return m.KY();
                }))
                    module.ActivationStatus = QvxUserShared.User.ModuleActivationStatus.Available;
                else if (module.G99())
                    module.ActivationStatus = QvxUserShared.User.ModuleActivationStatus.NotActivated;
                else if (module.Yz())
                    module.ActivationStatus = QvxUserShared.User.ModuleActivationStatus.Waiting;
                else
                    module.ActivationStatus = QvxUserShared.User.ModuleActivationStatus.Error;
            }
            else if (module.Activations.Any(a => a.DeviceId == device.DeviceId)) {
                // A device already holding an activation takes the first match as Activation and
                // is Activated, before the client and capacity checks.
                module.Activation = module.Activations.First(a => a.DeviceId == device.DeviceId);
                module.ActivationStatus = QvxUserShared.User.ModuleActivationStatus.Activated;
            }
            else if (module.Activations.Any(a => a.ClientId != 0 && a.ClientId != device.ClientId))
                module.ActivationStatus = QvxUserShared.User.ModuleActivationStatus.ErrorOtherClient;
            else if (module.Activations.Count >= module.MaxUsage)
                module.ActivationStatus = QvxUserShared.User.ModuleActivationStatus.NotAvailable;
            else if (modules.Any(m => jjF.r9m(m.QvArticleNo, id) && m.Pj()))
                module.ActivationStatus = QvxUserShared.User.ModuleActivationStatus.Available;
            else
                module.ActivationStatus = QvxUserShared.User.ModuleActivationStatus.NotActivated;
        }
        /// <summary>
        /// True for a module that is ordered, unexpired, unlocked and currently NotActivated.
        /// </summary>
        public bool LU() => G99() && !Do() && !T9Q() && wO();
        public bool Pj() => ActivationStatus == QvxUserShared.User.ModuleActivationStatus.Activated;
        public bool wO() => ActivationStatus == QvxUserShared.User.ModuleActivationStatus.NotActivated;
        public bool KY() {
            // Uses year below 2000 as the marker for no expiry, which is what Expires returns when
            // UsageDays is 0.
            return Expires.Year < 2000;
        }
        /// <summary>
        /// Unlimited modules are never expired; otherwise any negative remaining time counts, even
        /// a fraction of a day.
        /// </summary>
        public bool Do() {
            var jt = Expires - DateTime.Now;
            if (KY()) return false;
            return jt.TotalDays < 0;
        }
        public bool AC() => QvArticleNo == SJ0.Q903(5620) || QvArticleNo == SJ0.Q903(5588);
        public bool UW() {
            return QvArticleNo == SJ0.Q903(5638) ||
                QvArticleNo == SJ0.Q903(5650) ||
                QvArticleNo == SJ0.Q903(5662);
        }
        public bool Yz() => OrderStatus == SJ0.Q903(5674);
        /// <summary>
        /// Two order status values count as ordered; otherwise the article numbers accepted by AC
        /// also count.
        /// </summary>
        public bool G99() {
            if (OrderStatus == SJ0.Q903(5692)) {
                return true;
            }
            if (OrderStatus == SJ0.Q903(294)) {
                return true;
            }
            return AC();
        }
        public bool T9Q() => Locked != 0;
        /// <summary>
        /// A module marked F9i passes regardless of status; otherwise it must be ordered, unlocked,
        /// Activated and unexpired.
        /// </summary>
        public bool d9K() {
            if (F9i) {
                return true;
            }
            if (G99()) {
                if (T9Q()) {
                    return false;
                } else if (Pj()) {
                    return !Do();
                }
            }
            return false;
        }
        /// <summary>
        /// Same as d9K but ignores expiry, so an expired Activated module still returns true.
        /// </summary>
        public bool w95() {
            if (F9i) {
                return true;
            }
            if (G99()) {
                if (T9Q()) {
                    return false;
                } else {
                    return Pj();
                }
            }
            return false;
        }
        /// <summary>
        /// Rounds remaining days to the nearest whole number and clamps at 0. Example: 1.4 days
        /// gives 1, 1.6 gives 2, minus 3 gives 0.
        /// </summary>
        public double j9s() {
            double days;
            var remaining = Expires - DateTime.Now;
            return (days = Math.Round(remaining.TotalDays)) <= 0 ? 0 : days;
        }
        /// <summary>
        /// Returns empty for unlimited modules. Since j9s returns whole numbers, 1 falls into the
        /// tomorrow branch; 15 shows a days-left text with 15, and 45 shows the expiry date
        /// formatted with a fixed pattern.
        /// </summary>
        public string C90() {
            if (KY()) return string.Empty;
            var dbl = j9s();
            string text;
            if (dbl == 0) {
                text = AppResources.ExpireExpired;
            } else if (dbl < 1) {
                text = AppResources.TextToday;
            } else if (dbl < 2) {
                text = AppResources.TextTomorrow;
            } else if (dbl < 30) {
                text = string.Format(AppResources.ExpireDaysLeft, (int)dbl);
            } else {
                text = string.Format(AppResources.ExpireValidUntil, Expires.ToString(SJ0.Q903(5712)));
            }
            return text;
        }
        /// <summary>
        /// Joins article number, name and limit with one fixed separator string; s2 uses the same
        /// separator.
        /// </summary>
        public override string ToString() => QvArticleNo + SJ0.Q903(902) + Name + SJ0.Q903(902) + MaxUsage;
        public string s2() => QvArticleNo + SJ0.Q903(902) + Serial + SJ0.Q903(902) + Name;
        private int _importStatus;
        [JsonProperty("ImportStatus")]
        public int ImportStatus {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return _importStatus; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { _importStatus = value; }
        }

        /// <summary>
        /// Not serialized; set by e4, and makes d9K and w95 return true without checking status.
        /// </summary>
        bool _isNew;
        [JsonIgnore]
        public bool F9i {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return _isNew; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { _isNew = value; }
        }
        #region Clone
        /// <summary>
        /// Creates an empty module flagged as new through F9i.
        /// </summary>
        public static Uc e4() { var module = new Uc(); module.F9i = true; return module; }
        /// <summary>
        /// MemberwiseClone shares reference fields, so the clone and the original hold the same
        /// Activations list and Activation object.
        /// </summary>
        public Uc M8() => MemberwiseClone() as Uc; //  shallow copy
        #endregion
        #region IEquatable
        /// <summary>
        /// Only reached through the IEquatable interface; two modules match when jjF.r9m accepts
        /// their article numbers.
        /// </summary>
        bool IEquatable<Uc>.Equals(Uc other) {
            if (other == null) return false;
            if (Object.ReferenceEquals(this, other)) return true;
            return jjF.r9m(QvArticleNo, other.QvArticleNo);
        }
        /// <summary>
        /// Hashes at most the first six characters. Example: an article number of eight characters
        /// hashes the same as its first six; null or empty gives 0.
        /// </summary>
        public override int GetHashCode() {
            if (string.IsNullOrEmpty(QvArticleNo))
                return 0;
            if (QvArticleNo.Length >= 6)
                return QvArticleNo.Substring(0, 6).GetHashCode();
            else return QvArticleNo.GetHashCode();
        }
        #endregion
    }
}
