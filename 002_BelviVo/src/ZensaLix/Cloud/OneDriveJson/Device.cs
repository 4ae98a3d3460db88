/*
 * Carries one string id, read and written through a property with no checks; it stays null until
 * assigned.
 */
namespace ZensaLix.Cloud.OneDriveJson {
    public class Device {
        private string idValue;

        public string id {
            get {
                return this.idValue;
            }
            set {
                this.idValue = value;
            }
        }

        public Device() {

        }
    }
}
