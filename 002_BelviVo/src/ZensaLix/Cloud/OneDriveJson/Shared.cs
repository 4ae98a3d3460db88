/*
 * Holds a scope string and an Owner, which in turn holds a User2, so reaching a display name takes
 * owner.user.displayName.
 */
namespace ZensaLix.Cloud.OneDriveJson {
    public class Shared {
        private string scopeValue;

        public string scope {
            get {
                return this.scopeValue;
            }
            set {
                this.scopeValue = value;
            }
        }

        /// <summary>
        /// Either link in that chain may be null, so each step needs its own check.
        /// </summary>
        private Owner ownerValue;

        public Owner owner {
            get {
                return this.ownerValue;
            }
            set {
                this.ownerValue = value;
            }
        }

        public Shared() {

        }
    }
}
