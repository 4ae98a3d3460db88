using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Drawing;
using LanraVia.Db;
using Newtonsoft.Json;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using SkiaSharp;
using SylaNor.Maps.Dashboard;
using SylaNor.Maps;
using SylaNor.Maps.OTK;
using Wj;

namespace SylaNor
{
    /// <summary>
    /// A dashboard panel that shows a text, and optionally an icon above it, in a box laid over
    /// the map view. Position and size are screen pixels; the box is drawn as a texture.
    /// </summary>
    public abstract class DashTextPanel : IDashPanel
    {
        protected H3X<byte> _backColor = H3X<byte>.bPs();
        protected H3X<byte> _foreColor = H3X<byte>.bP5();
        protected int _padding = 5;
        /// <summary>
        /// While true the panel is neither drawn nor hit.
        /// </summary>
        protected bool _dontRender;
        /// <summary>
        /// Set when text, icon or look changed; the next Render builds the texture again.
        /// </summary>
        protected volatile bool _needTextureUpdate = true;

        private string _textToPaint = "";
        private ABj _icon;
        private bool _initDone;
        private int _texture;
        private VertexBuffer<TextureVertex> _vertexBuffer;
        private VertexArray<TextureVertex> _vertexArray;
        private ShaderProgram _shader;

        public abstract override DashElement Element { get; }

        /// <summary>
        /// The infos the user can choose from for this panel.
        /// </summary>
        [JsonIgnore]
        public virtual List<DashElementInfos> AvailableInfos => new List<DashElementInfos>();

        /// <summary>
        /// The infos shown.
        /// </summary>
        public DashElementInfos ElementInfos { get; set; }

        [JsonIgnore]
        public PanelAllign Allign { get; set; }

        /// <summary>
        /// Distance from the left edge, or from the right edge with Right; with CenterHorizontally
        /// a shift from the centre.
        /// </summary>
        [JsonIgnore]
        public int X { get; set; }

        /// <summary>
        /// Distance from the bottom edge, or below TopOffset with Top.
        /// </summary>
        [JsonIgnore]
        public int Y { get; set; }

        [JsonIgnore]
        public int Width { get; set; }

        [JsonIgnore]
        public int Height { get; set; }

        /// <summary>
        /// Room kept free at the top of the view for top aligned panels.
        /// </summary>
        [JsonIgnore]
        public int TopOffset { get; set; }

        /// <summary>
        /// What a click on the panel asks for, set by the panel's hit test.
        /// </summary>
        [JsonIgnore]
        public string PopupFuncParams { get; set; }

        [JsonIgnore]
        protected ABj Icon
        {
            get { return _icon; }
            set { SetIcon(value); }
        }

        /// <summary>
        /// Sets the text to show; lines are separated by line feeds.
        /// </summary>
        protected void SetText(string text)
        {
            _textToPaint = text ?? "";
            _needTextureUpdate = true;
        }

        /// <summary>
        /// Sets the icon shown above the text.
        /// </summary>
        protected void SetIcon(ABj icon)
        {
            _icon = icon;
            _needTextureUpdate = true;
        }

        internal virtual void Init()
        {
        }

        public override void Init(bool force)
        {
            if (_initDone && !force)
                return;
            _initDone = true;
            Init();
            _needTextureUpdate = true;
        }

        public override IDashPanel Clone()
        {
            var n = base.Clone();
            LoadDashDataFromTo(this, n, false);
            return n;
        }

        /// <summary>
        /// Copies the settings of one panel to another; with data also what it shows.
        /// </summary>
        public static void LoadDashDataFromTo(IDashPanel from, IDashPanel to, bool data)
        {
            to.Hidden = from.Hidden;
            to.FontSize = from.FontSize;
            to.Alpha = from.Alpha;
            to.IconSize = from.IconSize;
            if (from is DashTextPanel f && to is DashTextPanel t)
            {
                t.ElementInfos = f.ElementInfos;
                if (data)
                {
                    t._textToPaint = f._textToPaint;
                    t._icon = f._icon;
                }
                t._needTextureUpdate = true;
            }
        }

        /// <summary>
        /// The panel's box on a view of the given size, in screen pixels from the top left.
        /// </summary>
        public Rectangle ScreenRect(int viewWidth, int viewHeight)
        {
            int left;
            if (Allign.HasFlag(PanelAllign.CenterHorizontally))
                left = (viewWidth - Width) / 2 + X;
            else if (Allign.HasFlag(PanelAllign.Right))
                left = viewWidth - Width - X;
            else
                left = X;
            int top = Allign.HasFlag(PanelAllign.Top) ? TopOffset + Y : viewHeight - Height - Y;
            return new Rectangle(left, top, Width, Height);
        }

        /// <summary>
        /// Draws text and icon into a bitmap. Dynamic width or height take the size of the
        /// content plus padding.
        /// </summary>
        public SKBitmap CreateBitmap()
        {
            using (var paint = new SKPaint { TextSize = FontSize, IsAntialias = true, Color = ToSKColor(_foreColor) })
            {
                var lines = _textToPaint.Replace("\r\n", "\n").Split('\n');
                float lineHeight = paint.FontSpacing;
                int textWidth = (int)Math.Ceiling(lines.Max(l => paint.MeasureText(l)));
                int textHeight = _textToPaint.Length == 0 ? 0 : (int)Math.Ceiling(lines.Length * lineHeight);
                using (var icon = _icon == null ? null : SKBitmap.Decode(_icon.A69("png")))
                {
                    int iconWidth = icon?.Width ?? 0;
                    int iconHeight = icon?.Height ?? 0;
                    if (Allign.HasFlag(PanelAllign.DynamicWidth))
                        Width = Math.Max(textWidth, iconWidth) + 2 * _padding;
                    if (Allign.HasFlag(PanelAllign.DynamicHeight))
                        Height = textHeight + iconHeight + 2 * _padding;
                    if (Width <= 0 || Height <= 0)
                        return null;

                    var bitmap = new SKBitmap(Width, Height, SKColorType.Bgra8888, SKAlphaType.Unpremul);
                    using (var canvas = new SKCanvas(bitmap))
                    {
                        var back = ToSKColor(_backColor);
                        canvas.Clear(back.WithAlpha((byte)(back.Alpha * Math.Max(0, Math.Min(255, Alpha)) / 255)));
                        if (icon != null)
                            canvas.DrawBitmap(icon, (Width - iconWidth) / 2f, _padding);
                        float y = Allign.HasFlag(PanelAllign.AllignTextBottom) ? Height - _padding - textHeight : _padding + iconHeight;
                        foreach (var line in lines)
                        {
                            float x = Allign.HasFlag(PanelAllign.CenterTextHorizontally) ? (Width - paint.MeasureText(line)) / 2f : _padding;
                            canvas.DrawText(line, x, y - paint.FontMetrics.Ascent, paint);
                            y += lineHeight;
                        }
                    }
                    return bitmap;
                }
            }
        }

        static SKColor ToSKColor(H3X<byte> c)
        {
            return new SKColor(c.LPn, c.QPH, c.tPf, c.APg);
        }

        public override bool HitTest(int mouse_screen_x, int mouse_screen_y, ref List<object> parameter)
        {
            Init(false);
            if (Hidden || _dontRender || ViewportSize.Width == 0)
                return false;
            // The mouse y counts up from the bottom of the view (pwl), the box down from its top.
            if (!ScreenRect(ViewportSize.Width, ViewportSize.GetHeight()).Contains(mouse_screen_x, ViewportSize.GetHeight() - mouse_screen_y))
                return false;
            if (parameter == null)
                parameter = new List<object>();
            parameter.Add(this);
            return true;
        }

        public override void Render(List<Tuple<string, object>> shader_params)
        {
            Init(false);
            if (Hidden || _dontRender || ViewportSize.Width == 0)
                return;
            if (_needTextureUpdate)
                UpdateTexture();
            if (_texture == 0)
                return;

            if (_vertexArray == null)
            {
                _vertexBuffer = new VertexBuffer<TextureVertex>(20, 4, 6);
                _vertexBuffer.AddVertex(new TextureVertex(new Vector3(0, 0, 0), new Vector2(0, 0)));
                _vertexBuffer.AddVertex(new TextureVertex(new Vector3(1, 0, 0), new Vector2(1, 0)));
                _vertexBuffer.AddVertex(new TextureVertex(new Vector3(1, 1, 0), new Vector2(1, 1)));
                _vertexBuffer.AddVertex(new TextureVertex(new Vector3(0, 1, 0), new Vector2(0, 1)));
                _vertexBuffer.SetIndices(new ushort[] { 0, 1, 2, 0, 2, 3 }, BeginMode.Triangles);
                _vertexArray = new VertexArray<TextureVertex>(_vertexBuffer,
                    new VertexAttribute("position", 3, VertexAttribPointerType.Float, 20, 0, false),
                    new VertexAttribute("texuv", 2, VertexAttribPointerType.Float, 20, 12, false));
                _shader = new ShaderProgram(new ShaderTexture());
                _vertexArray.CreateArray(_shader);
            }

            var r = ScreenRect(ViewportSize.Width, ViewportSize.GetHeight());
            var projection = Matrix4.CreateOrthographicOffCenter(0, ViewportSize.Width, ViewportSize.GetHeight(), 0, -1, 1);
            var modelview = Matrix4.CreateScale(r.Width, r.Height, 1) * Matrix4.CreateTranslation(r.X, r.Y, 0);
            _shader.SetUniforms(new List<Tuple<string, object>>
            {
                Tuple.Create<string, object>("projection_matrix", projection),
                Tuple.Create<string, object>("modelview_matrix", modelview)
            });
            GL.Enable(EnableCap.Blend);
            GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);
            GL.Disable(EnableCap.DepthTest);
            GL.BindTexture(TextureTarget.Texture2D, _texture);
            _vertexArray.Render();
            GL.BindTexture(TextureTarget.Texture2D, 0);
            GL.Enable(EnableCap.DepthTest);
        }

        private void UpdateTexture()
        {
            _needTextureUpdate = false;
            HelperOGL.DeleteTexture(ref _texture);
            using (var bitmap = CreateBitmap())
            {
                if (bitmap == null)
                    return;
                _texture = GL.GenTexture();
                GL.BindTexture(TextureTarget.Texture2D, _texture);
                GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMinFilter, (int)TextureMinFilter.Linear);
                GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMagFilter, (int)TextureMagFilter.Linear);
                GL.TexImage2D(TextureTarget.Texture2D, 0, PixelInternalFormat.Rgba, bitmap.Width, bitmap.Height, 0,
                    OpenTK.Graphics.OpenGL.PixelFormat.Bgra, PixelType.UnsignedByte, bitmap.GetPixels());
                GL.BindTexture(TextureTarget.Texture2D, 0);
            }
        }

        public override void Dispose()
        {
            HelperOGL.DeleteTexture(ref _texture);
            _vertexArray?.Dispose();
            _vertexArray = null;
            _shader?.Dispose();
            _shader = null;
        }
    }
}
