/*
 * Groups four strings (a drive id, a drive type, an id and a path), each a plain get/set property
 * over its own private field.
 */
namespace ZensaLix.Cloud.OneDriveJson {
    public class Parentreference {
        private string driveIdValue;

        public string driveId {
            get {
                return this.driveIdValue;
            }
            set {
                this.driveIdValue = value;
            }
        }

        private string driveTypeValue;

        public string driveType {
            get {
                return this.driveTypeValue;
            }
            set {
                this.driveTypeValue = value;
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
        /// The path is kept as a raw string; nothing here splits, normalizes or checks it.
        /// </summary>
        private string pathValue;

        public string path {
            get {
                return this.pathValue;
            }
            set {
                this.pathValue = value;
            }
        }

        /// <summary>
        /// All four fields start null after construction.
        /// </summary>
        public Parentreference() {
        }
    }
}
