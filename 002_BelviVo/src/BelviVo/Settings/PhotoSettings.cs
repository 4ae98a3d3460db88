/*
 * Holds photo preferences (import and export folders, preview and thumbnail sizes, export options,
 * a default time zone offset and a raw-renderer flag) as plain properties, and builds Eto.Forms
 * panels that edit them. Each GetGui method creates setting controls, passes each one this
 * instance and a property name, and arranges them with StandardLayouts.VerticalMargin. GetGui2
 * puts the panel from GetGui above a thumbnail-size picker and refreshes the active explorer list
 * when that picker reports a new value. The constructor fills in the non-zero defaults, and the
 * setters store values without checking or notifying.
 */
using System;
using System.Collections.Generic;
using Eto.Forms;
using LanraVia.Localization;

using BelviVo.Settings.Controls;
using BelviVo.UI;
using BelviVo.UI.Xplorer;

namespace BelviVo.Settings
{
    public class PhotoSettings
    {
        private string _importFolder;
        private int _previewSize;
        private int _thumbnailSize2;
        private int _thumbnailSize;
        private bool _tablenamesFromFolders;
        private bool _loadFullImage;
        private string _exportFolder;
        private bool _exportAddNumbering;
        private string _exportPrefix;
        private int _exportSize;
        private float _defaultTimezoneHours;
        private int _listThumbnailSize;
        private bool _useLibRaw;

        /// <summary>
        /// Import
        /// </summary>
        public string ImportFolder
        {
            get => _importFolder;
            set
            {
                _importFolder = value;
            }
        }

        /// <summary>
        /// Max dimension of preview image, in pixels
        /// </summary>
        public int PreviewSize
        {
            get => _previewSize;
            set
            {
                _previewSize = value;
            }
        }

        /// <summary>
        /// Max dimension of thumbnail image, in pixels
        /// </summary>
        public int ThumbnailSize2
        {
            get => _thumbnailSize2;
            set
            {
                _thumbnailSize2 = value;
            }
        }

        /// <summary>
        /// Max dimension of mapper thumbnail image, in pixels
        /// </summary>
        public int ThumbnailSize3
        {
            // ThumbnailSize3 reads and writes _thumbnailSize, while ThumbnailSize2 uses
            // _thumbnailSize2; the constructor starts them at 32 and 512.
            get => _thumbnailSize;
            set
            {
                _thumbnailSize = value;
            }
        }

        /// <summary>
        /// Use foldername as tablename
        /// </summary>
        public bool TablenamesFromFolders
        {
            get => _tablenamesFromFolders;
            set
            {
                _tablenamesFromFolders = value;
            }
        }

        public bool LoadFullImage
        {
            get => _loadFullImage;
            set
            {
                _loadFullImage = value;
            }
        }

        public string ExportFolder
        {
            get => _exportFolder;
            set
            {
                _exportFolder = value;
            }
        }

        /// <summary>
        /// Add numbering when exporting
        /// </summary>
        public bool ExportAddNumbering
        {
            get => _exportAddNumbering;
            set
            {
                _exportAddNumbering = value;
            }
        }

        /// <summary>
        /// Export prefix
        /// </summary>
        public string ExportPrefix
        {
            get => _exportPrefix;
            set
            {
                _exportPrefix = value;
            }
        }

        /// <summary>
        /// Export size, in pixels (0 = no resizing)
        /// </summary>        
        public int ExportSize
        {
            get => _exportSize;
            set
            {
                _exportSize = value;
            }
        }

        /// <summary>
        /// When GPS is not present, but DateTime is, use this timezone to determine relationship between DateTime and position on the globe.
        /// </summary>
        public float DefaultTimeZoneHours
        {
            get => _defaultTimezoneHours;
            set
            {
                _defaultTimezoneHours = value;
            }
        }

        public int ListThumbnailSize
        {
            get => _listThumbnailSize;
            set
            {
                _listThumbnailSize = value;
            }
        }

        public bool UseLibRaw
        {
            get => _useLibRaw;
            set
            {
                _useLibRaw = value;
            }
        }
        public Control GetGui(int colWidth=120)
        {
            // The control is given this instance and the property name; nameof keeps that name in
            // step if TablenamesFromFolders is renamed.
            var t1 = new BoolSettingControl(AppResources.PhotoSettings2, this, nameof(TablenamesFromFolders));

            // Values and labels pair by index: 0 shows AppResources.NoPreview and 1600 shows
            // "1600px". The property is named here by a string literal rather than nameof, so the
            // literal has to match PreviewSize exactly.
            var t3=new PickerSettingControl<int>(AppResources.PhotoSettings1, this, "PreviewSize", new List<int>()
            {
                0, 512, 1024, 1600
            }, new List<string>()
            {
                AppResources.NoPreview, "512px", "1024px", "1600px"
            }, 0, colWidth);
            
            // Edits DefaultTimeZoneHours, which the constructor leaves at 0; unlike the other
            // labels, this one is a literal English string, not an AppResources entry.
            var t4 = new NumericStepperSettingControl("Timezone offset (hours)", this, nameof(DefaultTimeZoneHours),-12,12,1, 1, 0, colWidth);

            return StandardLayouts.VerticalMargin(new Control[]{t1,t3,t4});



        }

        public Control GetGui2(int colWidth = 0)
        {
            // Passes null for the label list, unlike the preview picker, and names ThumbnailSize2
            // by string literal.
            var t5=new PickerSettingControl<int>("Import encoding", this, "ThumbnailSize2", new List<int>()
            {
                32, 48, 64,96, 128, 192, 256
            }, null,0,0);
           // The handler ignores the new value it receives and asks the active explorer's list
           // control to rebuild its thumbnails, passing the literal string shown.
           t5.OnNewValue += async (_)=>
           {
               await QvxApp.XplorerManager.Active.ListControl.RecreateThumbnail("SETTINGNAME");
           };

            // A fresh GetGui panel is built with the same colWidth and placed before the thumbnail
            // picker, so this panel holds four setting controls in all.
            return StandardLayouts.VerticalMargin(GetGui(colWidth), t5);

        }

        public Control GetGui3(int colWidth = 0)
        {
            // A second BoolSettingControl for the same property as in GetGui, so both panels edit
            // TablenamesFromFolders on this instance.
            var t1 = new BoolSettingControl(AppResources.PhotoSettings2, this, nameof(TablenamesFromFolders));
            var t2= new NumericSettingControl<string>(AppResources.ExportPrefix, this, nameof(ExportPrefix));
            // 0 is paired with AppResources.OriginalPhoto, which agrees with the ExportSize rule
            // that 0 means no resizing; -1 is paired with the last label. The 1600 default set in
            // the constructor is one of these values.
            var t4 = new PickerSettingControl<int>(AppResources.PhotoSettings3, this, nameof(ExportSize), new List<int>()
            {
                0, 512, 1024, 1280, 1600, 1920, -1
            }, new List<string>()
            {
                AppResources.OriginalPhoto, "512px (auto orientation)", "1024px", "1280px", "1600px", "1920px", "Fodder archiving"
            });


            return StandardLayouts.VerticalMargin(t1, t2,t4);
        }

        /// <summary>
        /// Fields not set here keep their type defaults: TablenamesFromFolders, LoadFullImage and
        /// ExportAddNumbering start false, and DefaultTimeZoneHours starts at 0. The three string
        /// fields start empty rather than null.
        /// </summary>
        public PhotoSettings()
        {
            _importFolder = string.Empty;
            _previewSize = 1600;
            _thumbnailSize = 32;
            _thumbnailSize2 = 512;
            _exportFolder = string.Empty;
            _exportPrefix = string.Empty;
            _exportSize = 1600;
            _listThumbnailSize = 64;
            _useLibRaw = true;//Default LibRaw renderer.
        }
    }
}
