/*
 * Points to a User2 object through one property; it is null until set, so reading user.id needs a
 * null check.
 */
namespace ZensaLix.Cloud.OneDriveJson {
    public class Owner {
        private User2 userValue;

        public User2 user {
            get {
                return this.userValue;
            }
            set {
                this.userValue = value;
            }
        }

        public Owner() {

        }
    }
}
