// Stand-in for DevExpress DevExpress.Utils and DevExpress.Data (not the real library): plain WinForms, only the members InstHost calls.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace DevExpress.Utils
{
    public enum DefaultBoolean { True, False, Default }

    public enum HorzAlignment { Default, Near, Center, Far }

    public enum VertAlignment { Default, Top, Center, Bottom }

    public enum WordWrap { Default, NoWrap, Wrap }

    public enum FormatType { None, Numeric, DateTime, Custom }

    /// <summary>Display/edit format of an editor (only its type is kept).</summary>
    public class FormatInfo
    {
        public FormatType FormatType { get; set; }
    }

    /// <summary>Which appearance settings are in use (kept only; a value set on the appearance is applied anyway).</summary>
    public class AppearanceOptions
    {
        public bool UseBackColor { get; set; }
        public bool UseForeColor { get; set; }
        public bool UseFont { get; set; }
        public bool UseBorderColor { get; set; }
        public bool UseImage { get; set; }
        public bool UseTextOptions { get; set; }
    }

    /// <summary>Text alignment and wrapping of an appearance.</summary>
    public class TextOptions
    {
        private readonly AppearanceObject owner;
        private HorzAlignment hAlignment;
        private VertAlignment vAlignment;
        private WordWrap wordWrap;

        internal TextOptions(AppearanceObject owner)
        {
            this.owner = owner;
        }

        public HorzAlignment HAlignment
        {
            get { return hAlignment; }
            set { hAlignment = value; owner.OnChanged(); }
        }

        public VertAlignment VAlignment
        {
            get { return vAlignment; }
            set { vAlignment = value; owner.OnChanged(); }
        }

        public WordWrap WordWrap
        {
            get { return wordWrap; }
            set { wordWrap = value; owner.OnChanged(); }
        }
    }

    /// <summary>
    /// Colors, font and text options of a control or cell. A control owning an appearance copies
    /// BackColor, ForeColor, Font and the text alignment to its own WinForms properties whenever one is set
    /// (BackColor2, BorderColor, GradientMode and Image are only kept).
    /// </summary>
    public class AppearanceObject
    {
        private Color backColor = Color.Empty;
        private Color foreColor = Color.Empty;
        private Font font;
        private readonly AppearanceOptions options = new AppearanceOptions();
        private readonly TextOptions textOptions;

        public AppearanceObject()
        {
            textOptions = new TextOptions(this);
        }

        internal event EventHandler Changed;

        internal void OnChanged()
        {
            EventHandler handler = Changed;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        public Color BackColor
        {
            get { return backColor; }
            set { backColor = value; OnChanged(); }
        }

        public Color BackColor2 { get; set; }

        public Color BorderColor { get; set; }

        public LinearGradientMode GradientMode { get; set; }

        public Image Image { get; set; }

        public Color ForeColor
        {
            get { return foreColor; }
            set { foreColor = value; OnChanged(); }
        }

        /// <summary>The font set, or the default control font when none was set (never null).</summary>
        public Font Font
        {
            get { return font ?? Control.DefaultFont; }
            set { font = value; OnChanged(); }
        }

        internal Font FontIfSet
        {
            get { return font; }
        }

        public AppearanceOptions Options
        {
            get { return options; }
        }

        public TextOptions TextOptions
        {
            get { return textOptions; }
        }

        /// <summary>A brush of BackColor (the selection color when BackColor is not set), cached in <paramref name="cache"/>.</summary>
        public Brush GetBackBrush(GraphicsCache cache)
        {
            Color color = backColor.IsEmpty ? SystemColors.Highlight : backColor;
            if (cache == null)
                return new SolidBrush(color);
            return cache.GetSolidBrush(color);
        }

        /// <summary>Copies the set values onto a control and keeps doing so whenever they change.</summary>
        internal void Bind(Control control)
        {
            Changed += delegate { ApplyTo(control); };
        }

        internal void ApplyTo(Control control)
        {
            if (control == null)
                return;
            if (font != null)
                control.Font = font;
            if (!foreColor.IsEmpty)
                control.ForeColor = foreColor;
            if (!backColor.IsEmpty)
            {
                try
                {
                    control.BackColor = backColor;
                }
                catch (ArgumentException)
                {
                    // the control does not support a transparent back color: keep its own
                }
            }

            if (textOptions.HAlignment == HorzAlignment.Default && textOptions.VAlignment == VertAlignment.Default)
                return;
            HorizontalAlignment horizontal = textOptions.HAlignment == HorzAlignment.Center
                ? HorizontalAlignment.Center
                : textOptions.HAlignment == HorzAlignment.Far ? HorizontalAlignment.Right : HorizontalAlignment.Left;
            TextBox textBox = control as TextBox;
            if (textBox != null)
            {
                textBox.TextAlign = horizontal;
                return;
            }
            ContentAlignment content = ToContentAlignment(horizontal, textOptions.VAlignment);
            Label label = control as Label;
            if (label != null)
            {
                label.TextAlign = content;
                return;
            }
            ButtonBase button = control as ButtonBase;
            if (button != null)
                button.TextAlign = content;
        }

        private static ContentAlignment ToContentAlignment(HorizontalAlignment h, VertAlignment v)
        {
            if (v == VertAlignment.Center)
                return h == HorizontalAlignment.Center ? ContentAlignment.MiddleCenter : h == HorizontalAlignment.Right ? ContentAlignment.MiddleRight : ContentAlignment.MiddleLeft;
            if (v == VertAlignment.Bottom)
                return h == HorizontalAlignment.Center ? ContentAlignment.BottomCenter : h == HorizontalAlignment.Right ? ContentAlignment.BottomRight : ContentAlignment.BottomLeft;
            return h == HorizontalAlignment.Center ? ContentAlignment.TopCenter : h == HorizontalAlignment.Right ? ContentAlignment.TopRight : ContentAlignment.TopLeft;
        }
    }

    /// <summary>A Graphics with a cache of the brushes made for it.</summary>
    public class GraphicsCache : IDisposable
    {
        private readonly Dictionary<Color, SolidBrush> brushes = new Dictionary<Color, SolidBrush>();

        internal GraphicsCache(Graphics graphics)
        {
            Graphics = graphics;
        }

        public Graphics Graphics { get; private set; }

        internal Brush GetSolidBrush(Color color)
        {
            SolidBrush brush;
            if (!brushes.TryGetValue(color, out brush))
            {
                brush = new SolidBrush(color);
                brushes[color] = brush;
            }
            return brush;
        }

        public void Dispose()
        {
            foreach (SolidBrush brush in brushes.Values)
                brush.Dispose();
            brushes.Clear();
        }
    }

    /// <summary>Serialized images of an ImageCollection (a designer resource); the stand-in only carries a list.</summary>
    [Serializable]
    public class ImageCollectionStreamer
    {
        internal readonly List<Image> Images = new List<Image>();
    }

    /// <summary>The images of an ImageCollection, with optional key names.</summary>
    public class Images
    {
        private readonly List<Image> list = new List<Image>();
        private readonly Dictionary<int, string> keys = new Dictionary<int, string>();

        /// <summary>The image at <paramref name="index"/>, or null when there is none.</summary>
        public Image this[int index]
        {
            get { return index >= 0 && index < list.Count ? list[index] : null; }
        }

        internal void Add(Image image)
        {
            list.Add(image);
        }

        /// <summary>Names the image at <paramref name="index"/>; also allowed before the image is there (never throws).</summary>
        public void SetKeyName(int index, string name)
        {
            keys[index] = name;
        }

        internal void Clear()
        {
            list.Clear();
        }
    }

    /// <summary>A component holding a list of images (ImageStream from designer resources may be null).</summary>
    public class ImageCollection : Component, ISupportInitialize
    {
        private readonly Images images = new Images();
        private ImageCollectionStreamer stream;

        public ImageCollection()
        {
        }

        public ImageCollection(IContainer container)
        {
            if (container != null)
                container.Add(this);
        }

        public Images Images
        {
            get { return images; }
        }

        /// <summary>Replaces the images by those of the streamer; null leaves the collection empty.</summary>
        public ImageCollectionStreamer ImageStream
        {
            get { return stream; }
            set
            {
                stream = value;
                images.Clear();
                if (value != null)
                {
                    foreach (Image image in value.Images)
                        images.Add(image);
                }
            }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }
}

namespace DevExpress.Data
{
    public enum UnboundColumnType { Bound, Integer, Decimal, DateTime, String, Boolean, Object }
}
