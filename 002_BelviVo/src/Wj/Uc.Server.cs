using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Wj
{
    /// <summary>
    /// The fields of a module that the licence server and the file server send.
    /// </summary>
    public partial class Uc
    {
        /// <summary>
        /// A module read from the customer's files on the file server.
        /// </summary>
        public Uc(LanraVia.Packages.QvFiles.File file) : this()
        {
            Created = file.Date;
            DownloadInfo = file.DownloadInfo;
        }

        /// <summary>
        /// The id of the module list this module came with.
        /// </summary>
        [JsonProperty("ID")]
        public string ID { get; set; }

        [JsonProperty("ArticleNo")]
        public string ArticleNo { get; set; }

        [JsonProperty("QvProductNo")]
        public string QvProductNo { get; set; }

        [JsonProperty("PriceId")]
        public int PriceId { get; set; }

        /// <summary>
        /// The resource file of the module (a map package), loaded on activation.
        /// </summary>
        [JsonProperty("QvResource")]
        public string QvResource { get; set; }

        [JsonProperty("Updateable")]
        public bool Updateable { get; set; }

        [JsonProperty("ErrorOnDownload")]
        public bool ErrorOnDownload { get; set; }

        [JsonProperty("Version")]
        public Version Version { get; set; }

        [JsonProperty("TaggedMapType")]
        public string TaggedMapType { get; set; }

        [JsonProperty("VirginIdTokenVersion")]
        public int VirginIdTokenVersion { get; set; }

        [JsonProperty("Typ")]
        public ETyp Typ { get; set; }

        [JsonProperty("Clients")]
        public List<a7O> Clients { get; set; } = new List<a7O>();

        /// <summary>
        /// The query that loads or saves the module on the licence server.
        /// </summary>
        [JsonIgnore]
        public LanraVia.User.Modulequery Modulequery { get; set; } = new LanraVia.User.Modulequery();

        /// <summary>
        /// True for a licence that needs no purchase: no article or a free one.
        /// </summary>
        public bool IsFreeVersion()
        {
            return this.HWf();
        }

        /// <summary>
        /// A bought module that may be switched on here: ordered, unlocked, not expired, not
        /// activated yet.
        /// </summary>
        [JsonIgnore]
        public bool CanSwitchOn => LU();

        /// <summary>
        /// True for a module the catalogue does not know (status Useless): it is not counted.
        /// </summary>
        public bool FoT()
        {
            return ActivationStatus == QvxUserShared.User.ModuleActivationStatus.Useless;
        }
    }
}
