using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using BelviVo.UI.Controls;
using QvxPhotos;

namespace QvxPhotos
{
    public class PhotoViewerWindow
    {
        LanraVia.Db.Selection photos;

        public LanraVia.Db.Selection Photos
        {
            get
            {
                return photos;
            }
            set
            {
                photos = value;
            }
        }


        PhotoViewerControl _control;

        public void Show()
        {
            // A new control is built from the current selection at each call, so every form
            // gets its own.
            _control = new PhotoViewerControl(Photos);

            if (_control != null)
            {
                // Each call opens a new form at the top-left corner, each with its own control.
                var form = new FormEx("Photo viewer", "", _control, "", null, true, false);
                form.Location = new Eto.Drawing.Point(0, 0);
                form.Size = new Eto.Drawing.Size(500, 700);
                form.Show();
            }
        }
    }

}
