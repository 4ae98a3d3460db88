/*
 * Stores creation and last-modified times as DateTime properties over private fields; System is
 * imported for DateTime.
 */
using System;

namespace ZensaLix.Cloud.OneDriveJson {
    public class Filesysteminfo {
        /// <summary>
        /// DateTime is a value type, so an unset time reads as DateTime.MinValue rather than null.
        /// </summary>
        private DateTime createdDateTimeValue;

        public DateTime createdDateTime {
            get {
                return this.createdDateTimeValue;
            }
            set {
                this.createdDateTimeValue = value;
            }
        }

        private DateTime lastModifiedDateTimeValue;

        public DateTime lastModifiedDateTime {
            get {
                return this.lastModifiedDateTimeValue;
            }
            set {
                this.lastModifiedDateTimeValue = value;
            }
        }

        public Filesysteminfo() {
        }
    }
}
