/*
 * A button shows one base image and swaps in a tinted copy of it for each status except Normal,
 * applying each status change through the application's Invoke so it runs on the UI thread.
 */
using Eto.Drawing;
using Eto.Forms;

namespace BelviVo.UI
    {
    public class StatusButton : Button
        {
        public StatusButton(Image normalImage) : base()
            {
            this._normalImage = normalImage;
            Image = _normalImage;
            }

        /// <summary>
        /// Setting false always yields Normal, so it also clears Dirty, Active or Preparing.
        /// </summary>
        public bool Checked { get => Status == eStatus.Checked; set => Status = value ? eStatus.Checked : eStatus.Normal; }

        public enum eStatus : int
            {
            Normal = 0,
            Dirty = 1,
            Active = 2,
            Preparing = 3,
            Checked = 4
            }
        eStatus _status;
        public eStatus Status
            {
            get => _status;
            set
                {
                // Assigning the current status again returns early, and no image is re-tinted.
                if (_status == value) return;
                Application.Instance.Invoke(()=> {
                    // The field and the image change together inside the invoked action.
                    _status = value;
                    if (_status == eStatus.Dirty)
                        Image = EtoHelper.TintImage(_normalImage, Color.FromArgb(255, 64, 64));
                    else
                    if (_status == eStatus.Preparing)
                        Image = EtoHelper.TintImage(_normalImage, Colors.Yellow);
                    else
                    if (_status == eStatus.Active)
                        Image = EtoHelper.TintImage(_normalImage, Color.FromArgb(64, 255, 64));
                    else
                    if (_status == eStatus.Checked)
                        Image = EtoHelper.TintImage(_normalImage, Color.FromArgb(255, 255, 255));
                    else
                    if (_status == eStatus.Normal)
                        Image = _normalImage;
                    });
                }
            }

        /// <summary>
        /// Every tint starts from this original rather than from an already tinted image.
        /// </summary>
        readonly Image _normalImage;
        }
    }
