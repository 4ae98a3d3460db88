using System;
using Newtonsoft.Json;

namespace Wj
{
    /// <summary>
    /// One activation of a licence module on a device, exchanged as JSON with the licence server.
    /// Status 0 is an activation, 6 a started change (Uc.RS).
    /// </summary>
    public class l7I
    {
        [JsonProperty("Id")]
        public int Id { get; set; }

        [JsonProperty("ModuleId")]
        public int ModuleId { get; set; }

        [JsonProperty("MoId")]
        public int MoId { get; set; }

        [JsonProperty("ClientId")]
        public int ClientId { get; set; }

        [JsonProperty("DeviceId")]
        public int DeviceId { get; set; }

        [JsonProperty("PriceId")]
        public int PriceId { get; set; }

        [JsonProperty("Status")]
        public int Status { get; set; }

        [JsonProperty("Status1")]
        public int Status1 { get; set; }

        [JsonProperty("Created")]
        public DateTime Created { get; set; }

        /// <summary>
        /// A copy for a new activation record: the same module, client and device, no id yet.
        /// </summary>
        public l7I xKB()
        {
            l7I copy = (l7I)MemberwiseClone();
            copy.Id = 0;
            return copy;
        }
    }
}
