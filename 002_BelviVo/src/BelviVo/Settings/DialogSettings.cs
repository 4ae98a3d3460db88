/*
 * Holds per-user dialog state: the chosen file for each file-dialog purpose, window positions and
 * expanded flags keyed by string, and the settings for track reduction. The constructor creates
 * empty collections and sets both reduction numbers to 500, so a fresh instance can be used
 * without null checks. Each collection setter replaces the whole collection, so assigning null
 * there gives null back on the next read.
 */
namespace BelviVo.Settings
{
    using LanraVia.Geo;
    using System.Collections.Generic;
    using LanraVia;
    using BelviVo.UI.Xplorer.Dialogs;

    public class DialogSettings
    {
        // Fields
        private Dictionary<FileDialogPurpose, FileDialogChoice> fileChoices;
        /// <summary>
        /// Each key maps to an int array whose length nothing here fixes, so readers must check it
        /// before indexing.
        /// </summary>
        private Dictionary<string, int[]> positionOnScreen;
        private Dictionary<string, bool> expanded;
        /// <summary>
        /// The constructor does not set this field, so a new instance holds the enum's zero value.
        /// </summary>
        private TrackProzessor.ReduceMode trackreduceMode;
        private int trackReducePoints;
        private int trackReduceUserMeters;

        // Methods
        public DialogSettings()
        {
            this.fileChoices = new Dictionary<FileDialogPurpose, FileDialogChoice>();
            this.positionOnScreen = new Dictionary<string, int[]>();
            this.expanded = new Dictionary<string, bool>();
            this.trackReducePoints = 500;
            this.trackReduceUserMeters = 500;
        }

        // Properties
        public Dictionary<FileDialogPurpose, FileDialogChoice> FileChoices
        {
            get
            {
                return this.fileChoices;
            }
            set
            {
                this.fileChoices = value;
            }
        }

        public Dictionary<string, int[]> PositionOnScreen
        {
            get
            {
                return this.positionOnScreen;
            }
            set
            {
                this.positionOnScreen = value;
            }
        }

        public Dictionary<string, bool> Expanded
        {
            get
            {
                return this.expanded;
            }
            set
            {
                this.expanded = value;
            }
        }

        public TrackProzessor.ReduceMode TrackreduceMode
        {
            get
            {
                return this.trackreduceMode;
            }
            set
            {
                this.trackreduceMode = value;
            }
        }

        public int TrackReducePoints
        {
            get
            {
                return this.trackReducePoints;
            }
            set
            {
                this.trackReducePoints = value;
            }
        }

        public int TrackReduceUserMeters
        {
            get
            {
                return this.trackReduceUserMeters;
            }
            set
            {
                this.trackReduceUserMeters = value;
            }
        }
    }
}
