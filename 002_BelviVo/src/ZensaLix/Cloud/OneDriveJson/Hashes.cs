/*
 * Wraps one string, sha1Hash, which the setter stores as given with no check of its length or
 * format.
 */
namespace ZensaLix.Cloud.OneDriveJson {
    public class Hashes {
        private string sha1HashValue;

        public string sha1Hash {
            get {
                return this.sha1HashValue;
            }
            set {
                this.sha1HashValue = value;
            }
        }

        public Hashes() {

        }
    }
}
