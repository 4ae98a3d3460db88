/*
 * Holds a child count and a nested View, each a plain property without checks.
 */
namespace ZensaLix.Cloud.OneDriveJson {
    public class Folder {
        /// <summary>
        /// Defaults to 0, so an unset count cannot be told apart from a count set to zero; negative
        /// values are not rejected either.
        /// </summary>
        private int childCountValue;

        public int childCount {
            get {
                return this.childCountValue;
            }
            set {
                this.childCountValue = value;
            }
        }

        private View viewValue;

        public View view {
            get {
                return this.viewValue;
            }
            set {
                this.viewValue = value;
            }
        }

        public Folder() {
        }
    }
}
