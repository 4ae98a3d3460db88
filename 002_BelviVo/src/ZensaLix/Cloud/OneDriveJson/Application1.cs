/*
 * Holds a display name and an id as two string properties, each a plain get/set over its own
 * private field with no checks.
 */
namespace ZensaLix.Cloud.OneDriveJson {
    public class Application1 {
        private string displayNameValue;

        public string displayName {
            get {
                return this.displayNameValue;
            }
            set {
                this.displayNameValue = value;
            }
        }

        private string idValue;

        public string id {
            get {
                return this.idValue;
            }
            set {
                this.idValue = value;
            }
        }

        /// <summary>
        /// Leaves both fields null until they are set.
        /// </summary>
        public Application1() {
        }
    }
}
