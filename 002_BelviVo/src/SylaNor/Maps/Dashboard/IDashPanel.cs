using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using LanraVia.Db;
using Newtonsoft.Json;

namespace SylaNor.Maps.Dashboard
{
    /// <summary>
    /// A panel of the map window dashboard: its settings, which are kept with the dashboard, and
    /// the calls the dashboard makes on it. The base draws nothing and takes no hits.
    /// </summary>
    public class IDashPanel
    {
        public string DashType { get; set; }

        public string CodeParam01 { get; set; }

        [JsonIgnore]
        public virtual DashElement Element => default(DashElement);

        public virtual bool Hidden { get; set; }

        public virtual int FontSize { get; set; } = 12;

        /// <summary>
        /// Opacity of the panel, 0 (transparent) to 255 (opaque).
        /// </summary>
        public virtual int Alpha { get; set; } = 255;

        public virtual int IconSize { get; set; }

        [JsonIgnore]
        public virtual Wj.qwJ ViewportSize { get; set; }

        /// <summary>
        /// Called when the panel is clicked.
        /// </summary>
        [JsonIgnore]
        public DashPopupDelegate PopupFunc { get; set; }

        /// <summary>
        /// A new panel of the same type with the same settings; shown data is not copied.
        /// </summary>
        public virtual IDashPanel Clone()
        {
            var n = (IDashPanel)Activator.CreateInstance(GetType());
            n.DashType = DashType;
            n.CodeParam01 = CodeParam01;
            n.Hidden = Hidden;
            n.FontSize = FontSize;
            n.Alpha = Alpha;
            n.IconSize = IconSize;
            return n;
        }

        /// <summary>
        /// Sets up the visuals; with force they are built again even if done before.
        /// </summary>
        public virtual void Init(bool force)
        {
        }

        /// <summary>
        /// New data to show; what the parameters are depends on the panel.
        /// </summary>
        public virtual Task SetData(params object[] parameter)
        {
            return Task.CompletedTask;
        }

        public virtual void Render(List<Tuple<string, object>> shader_params)
        {
        }

        /// <summary>
        /// True when the screen point lies on the panel.
        /// </summary>
        public virtual bool HitTest(int mouse_screen_x, int mouse_screen_y, ref List<object> parameter)
        {
            return false;
        }

        public virtual void Dispose()
        {
        }
    }
}
