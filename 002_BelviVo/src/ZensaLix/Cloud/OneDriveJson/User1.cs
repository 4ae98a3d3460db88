/*
 * Carries a display name and an id as string properties, the same shape as User2 and Application1
 * but a separate type.
 */
namespace ZensaLix.Cloud.OneDriveJson {
    public class User1 {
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
        /// Both fields start null after construction.
        /// </summary>
        public User1() {
        }
    }
}
