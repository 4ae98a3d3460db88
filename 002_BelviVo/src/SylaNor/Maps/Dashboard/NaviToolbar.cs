using Eto.Drawing;

using BelviVo.UI;
using BelviVo.UI.Icons;

using System.Collections.Generic;

#pragma warning disable IDE0130 // Namespace entspricht nicht der Ordnerstruktur
namespace SylaNor.Maps.Dashboard
#pragma warning restore IDE0130 // Namespace entspricht nicht der Ordnerstruktur
{
    public class NaviToolbar : DashTextPanel
    {
        int _size = 40;
        int _pad = 3;
        string[] _command;

        public override DashElement Element => DashElement.Toolbar;

        readonly List<DashElementInfos> eve = [];
        public override List<DashElementInfos> AvailableInfos
        => eve;

        public override bool HitTest(int mouse_screen_x, int mouse_screen_y, ref List<object> parameter)
        {
            // Cleared first so that a click outside the toolbar leaves no stale command behind.
            PopupFuncParams = null;
            if (base.HitTest(mouse_screen_x, mouse_screen_y, ref parameter))
            {
                // The mouse y counts up from the bottom of the view; slots are counted down from
                // the panel's top edge, wherever its alignment puts it. Each slot is _size + 2*_pad
                // high. With size 40 and pad 10, Height is 300, and a click 10 px below the top
                // gives 10/60 = 0.
                var index = (ViewportSize.GetHeight() - mouse_screen_y - ScreenRect(ViewportSize.Width, ViewportSize.GetHeight()).Top) / (_size + _pad * 2);
                // A click exactly on the bottom edge gives 300/60 = 5, so the index is clipped back
                // into the array.
                LanraVia.HelperX.Clip(ref index, 0, _command.Length - 1);
                PopupFuncParams = _command[index];
                return true;
            }


            return false;
        }

        internal override void Init()
        {
            _foreColor = Wj.H3X<byte>.bPs();
            _backColor = new Wj.H3X<byte>(0, 0, 0, 140);
            X = 0;
            if (App.Wpf)
            {
                TopOffset = 210;
                Allign = PanelAllign.Top | PanelAllign.Right;
                Y = 0;
            }

            // The DPI scaling must happen before the icons are loaded and the bitmap is sized,
            // because both use _size and _pad.
            _pad = (int)(10 * EtoHelper.ScreenDpiFactor);
            _size = (int)(40 * EtoHelper.ScreenDpiFactor);


            var b_2d = IconFactory.LoadFromImageRes("map-2d.png", _size, 1) as BitmapX;
            var b_3d = IconFactory.LoadFromImageRes("map-3d.png", _size, 1) as BitmapX;
            var b_toggle = IconFactory.LoadFromImageRes("nwtx.png", _size, 1) as BitmapX;
            var b_zoomin = IconFactory.LoadFromImageRes("plus.png", _size, 1) as BitmapX;
            var b_zoomout = IconFactory.LoadFromImageRes("minus.png", _size, 1) as BitmapX;


            // This holds five slots of _size + 2*_pad each, which is 5*_size + 10*_pad.
            var icon = new BitmapX(_size + 2 * _pad, 5 * _size + 10 * _pad);
            Icon = icon;

            int i = 0;
            icon.FsC(b_2d, _pad, i * (_size + 2 * _pad) + _pad, false); i++;
            icon.FsC(b_3d, _pad, i * (_size + 2 * _pad) + _pad, false); i++;
            icon.FsC(b_toggle, _pad, i * (_size + 2 * _pad) + _pad, false); i++;
            icon.FsC(b_zoomin, _pad, i * (_size + 2 * _pad) + _pad, false); i++;
            icon.FsC(b_zoomout, _pad, i * (_size + 2 * _pad) + _pad, false); i++;


            // The index into this array comes from the slot position in HitTest, so the order of the
            // entries and the drawn icons must stay aligned.
            _command = ["===2dmap", "===3dmap", "toggle2d3d", "zoomin", "zoomout"];
            // The hit test in HitTest relies on Height matching the bitmap height.
            Width = icon.Width;
            Height = icon.Height;
        }
    }
}
