/*
 * Provides a tab that lets the user edit the calibration of the map selected in the details
 * control. The editor is created only when the tab's content is first built. Refresh passes the
 * editor the selected map when exactly one item is selected, and null otherwise. An edit in the
 * editor sets a flag and asks the details control to save. SaveChanges checks that flag before it
 * reports a calibration change and copies the edited calibration onto the selection.
 */
using Eto.Drawing;
using Eto.Forms;
using LanraVia.Db;
using static LanraVia.Extensions;
using LanraVia.Localization;
using LanraVia.Maps;
using LanraVia.Maps.Projection;
using BelviVo.UI.Calibration;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace BelviVo.UI.Xplorer
{
    public class CalibrationPage : LazyTabPage, IDetails
    {
        private CalibrationControl _calibrationControl;
        private DetailsControl _details;
        /// <summary>
        /// Set by an edit in the editor; SaveChanges writes calibration only while this is true.
        /// </summary>
        private bool _caliChanged;


        [MethodImpl(MethodImplOptions.NoInlining)]
        public CalibrationPage(DetailsControl details)
        {
            Text = AppResources.CaliText;
            _details = details;
           
             // Runs only when the content is first built, so _calibrationControl stays null until
             // then; Refresh and SaveChanges return early while NeedLazyLoad holds.
             CreateContentFunc = ()=> {

                _calibrationControl = new CalibrationControl();
                _calibrationControl.OnCalibrationChanged += CalibrationControl_CalibrationChanged;
                return _calibrationControl.Control(false);
            };
            _isScrollable = true;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CalibrationControl_CalibrationChanged(CalibrationInfo ci)
        {
            _caliChanged = true;
            _details.Save(true, true);
        }

        List<Command> IDetails.ToolbarCommands => new List<Command>();

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal override void LazyLoad()
        {
            base.LazyLoad();
            Refresh();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal override void LazyUnLoad()
        {
            base.LazyUnLoad();
            // The null-conditional covers the case where the content was never built.
            _calibrationControl?.SetMap(null);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Refresh()
        {
            if (NeedLazyLoad)
                return;
            _calibrationControl.SetMap(_details._selection.IsSingle ? _details._selection.MarkExFirstItem as MapEx : null );
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SaveChanges(ref WhatsChanging ch)
        {
            if (NeedLazyLoad)
                return;
            // With no edit, ch keeps whatever value the caller passed in.
            if (!_caliChanged)
                return;
            ch = WhatsChanging.Calibration;
            int i = 0;
            while (i < _details._selection.Count)
            {
                var mi = _details._selection[i].Mark as MapItem;
                // Every selected item gets the same calibration from the editor; a null result
                // leaves the items unchanged.
                var ci = (CalibrationInfo)_calibrationControl.CalibrationInfo;   
                  if(ci!=null)
                    mi.Calibration = ci;

                i++;
            }
        }
    }
}
