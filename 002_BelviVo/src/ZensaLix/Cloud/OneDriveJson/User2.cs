/*
 * Holds a display name and an id as plain string properties; Owner.user refers to this type.
 */
namespace ZensaLix.Cloud.OneDriveJson {
    public class User2 {
        private string displayNameValue;

        public string displayName {
            get {
                return this.displayNameValue;
            }
            set {
                this.displayNameValue = value;
            }
        }

        /// <summary>
        /// The id is stored as given; empty or duplicate ids are not rejected here.
        /// </summary>
        private string idValue;

        public string id {
            get {
                return this.idValue;
            }
            set {
                this.idValue = value;
            }
        }

        public User2() {

        }
    }
}
