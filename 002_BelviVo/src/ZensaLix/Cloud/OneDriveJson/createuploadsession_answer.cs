/*
 * Newtonsoft.Json target for a OneDrive upload-session reply, holding the upload URL, its expiry
 * and the ranges still expected.
 */
using Newtonsoft.Json;
using System;

namespace ZensaLix.Cloud.OneDriveJson
{
    public class createuploadsession_answer
    {
        public string odatacontext { get; set; }
        public string uploadUrl { get; set; }
        public DateTime expirationDateTime { get; set; }
        public string[] nextExpectedRanges { get; set; }
    }
}
