/*
 * Pairs a MIME type string with a nested Hashes object; both are plain properties over private
 * fields.
 */
namespace ZensaLix.Cloud.OneDriveJson {
    public class File {
        private string mimeTypeValue;

        public string mimeType {
            get {
                return this.mimeTypeValue;
            }
            set {
                this.mimeTypeValue = value;
            }
        }

        /// <summary>
        /// Stays null until assigned, so reading hashes.sha1Hash needs a null check first.
        /// </summary>
        private Hashes hashesValue;

        public Hashes hashes {
            get {
                return this.hashesValue;
            }
            set {
                this.hashesValue = value;
            }
        }

        public File() {

        }
    }
}
