/*
 * Holds three view settings (a view type, sortBy and sortOrder), each stored as a free string.
 */
namespace ZensaLix.Cloud.OneDriveJson {
    public class View {
        private string viewTypeValue;

        public string viewType {
            get {
                return this.viewTypeValue;
            }
            set {
                this.viewTypeValue = value;
            }
        }

        private string sortByValue;

        public string sortBy {
            get {
                return this.sortByValue;
            }
            set {
                this.sortByValue = value;
            }
        }

        /// <summary>
        /// Sort order is a string rather than an enum, so any text is accepted and nothing here
        /// limits it to a fixed set of values.
        /// </summary>
        private string sortOrderValue;

        public string sortOrder {
            get {
                return this.sortOrderValue;
            }
            set {
                this.sortOrderValue = value;
            }
        }

        public View() {

        }
    }
}
