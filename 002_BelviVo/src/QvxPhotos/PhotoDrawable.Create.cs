using Eto.Forms;
using LanraVia.Localization;
using BelviVo;
using BelviVo.UI;

namespace QvxPhotos
{
    public partial class PhotoDrawable
    {
        /// <summary>
        /// The loading progress of the photos is reported to progress.
        /// </summary>
        public PhotoDrawable(ReportProgressControl progress)
        {
            _progress = progress;
            _zoom = 1f;
            _zoomPrev = 1f;
            _zoomStepFactor = 1.25f;
            _needInit = true;
            _chkFullresolution = new CheckButtonEx(async full =>
            {
                QvxApp.Settings.PhotoSettings.LoadFullImage = full;
                await ChangeFullPhotoSettings(full);
            }, AppResources.PhotoLoadOriginal, Keys.None, null, null);
        }
    }
}
