/*
 * Wraps one string name in a property with no checks; it stays null until a value is assigned.
 */
namespace ZensaLix.Cloud.OneDriveJson {
    public class Specialfolder {
        private string nameValue;

        public string name {
            get {
                return this.nameValue;
            }
            set {
                this.nameValue = value;
            }
        }

        public Specialfolder() {

        }
    }
}
