// Stand-in for DevExpress DevExpress.XtraEditors (+ .Controls, .Repository) (not the real library): plain WinForms, only the members InstHost calls.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    public enum LabelAutoSizeMode { Default, None, Horizontal, Vertical }

    public enum ImageLocation { Default, TopCenter, TopLeft, TopRight, MiddleCenter, MiddleLeft, MiddleRight, BottomCenter, BottomLeft, BottomRight }

    public enum HotTrackSelectMode { SelectItemOnHotTrack, SelectItemOnHotTrackEx, SelectItemOnClick }

    internal static class Borders
    {
        internal static BorderStyle ToWinForms(BorderStyles style)
        {
            return style == BorderStyles.NoBorder ? BorderStyle.None : style == BorderStyles.Style3D ? BorderStyle.Fixed3D : BorderStyle.FixedSingle;
        }

        /// <summary>Sets the WinForms border of the controls that have one.</summary>
        internal static void Apply(Control control, BorderStyles style)
        {
            BorderStyle border = ToWinForms(style);
            if (control is TextBoxBase)
                ((TextBoxBase)control).BorderStyle = border;
            else if (control is PictureBox)
                ((PictureBox)control).BorderStyle = border;
            else if (control is Label)
                ((Label)control).BorderStyle = border;
            else if (control is Panel)
                ((Panel)control).BorderStyle = border;
            else if (control is ListBox)
                ((ListBox)control).BorderStyle = border;
        }
    }

    /// <summary>A Form with an Appearance (BackColor, ForeColor, Font are copied to the form).</summary>
    public class XtraForm : Form
    {
        private readonly AppearanceObject appearance = new AppearanceObject();

        public XtraForm()
        {
            appearance.Bind(this);
        }

        public AppearanceObject Appearance
        {
            get { return appearance; }
        }
    }

    /// <summary>A UserControl with an Appearance and a LookAndFeel.</summary>
    public class XtraUserControl : UserControl
    {
        private readonly AppearanceObject appearance = new AppearanceObject();
        private readonly UserLookAndFeel lookAndFeel = new UserLookAndFeel();

        public XtraUserControl()
        {
            appearance.Bind(this);
        }

        public AppearanceObject Appearance
        {
            get { return appearance; }
        }

        public UserLookAndFeel LookAndFeel
        {
            get { return lookAndFeel; }
        }
    }

    /// <summary>A Panel that scrolls its content (AutoScroll on), with an Appearance.</summary>
    public class XtraScrollableControl : Panel
    {
        private readonly AppearanceObject appearance = new AppearanceObject();

        public XtraScrollableControl()
        {
            AutoScroll = true;
            appearance.Bind(this);
        }

        public AppearanceObject Appearance
        {
            get { return appearance; }
        }
    }

    /// <summary>A Panel with a DevExpress border style and a content image drawn at ContentImageAlignment.</summary>
    public class PanelControl : Panel, ISupportInitialize
    {
        private readonly AppearanceObject appearance = new AppearanceObject();
        private readonly UserLookAndFeel lookAndFeel = new UserLookAndFeel();
        private BorderStyles borderStyle = BorderStyles.Default;
        private Image contentImage;
        private ContentAlignment contentImageAlignment = ContentAlignment.MiddleCenter;

        public PanelControl()
        {
            appearance.Bind(this);
            SetStyle(ControlStyles.ResizeRedraw, true);
        }

        public AppearanceObject Appearance
        {
            get { return appearance; }
        }

        public UserLookAndFeel LookAndFeel
        {
            get { return lookAndFeel; }
        }

        public new BorderStyles BorderStyle
        {
            get { return borderStyle; }
            set
            {
                borderStyle = value;
                base.BorderStyle = value == BorderStyles.Default ? System.Windows.Forms.BorderStyle.None : Borders.ToWinForms(value);
            }
        }

        public Image ContentImage
        {
            get { return contentImage; }
            set { contentImage = value; Invalidate(); }
        }

        public ContentAlignment ContentImageAlignment
        {
            get { return contentImageAlignment; }
            set { contentImageAlignment = value; Invalidate(); }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (contentImage == null)
                return;
            Rectangle client = ClientRectangle;
            Size size = contentImage.Size;
            int x, y;
            switch (contentImageAlignment)
            {
                case ContentAlignment.TopLeft:
                case ContentAlignment.MiddleLeft:
                case ContentAlignment.BottomLeft:
                    x = client.Left;
                    break;
                case ContentAlignment.TopRight:
                case ContentAlignment.MiddleRight:
                case ContentAlignment.BottomRight:
                    x = client.Right - size.Width;
                    break;
                default:
                    x = client.Left + (client.Width - size.Width) / 2;
                    break;
            }
            switch (contentImageAlignment)
            {
                case ContentAlignment.TopLeft:
                case ContentAlignment.TopCenter:
                case ContentAlignment.TopRight:
                    y = client.Top;
                    break;
                case ContentAlignment.BottomLeft:
                case ContentAlignment.BottomCenter:
                case ContentAlignment.BottomRight:
                    y = client.Bottom - size.Height;
                    break;
                default:
                    y = client.Top + (client.Height - size.Height) / 2;
                    break;
            }
            e.Graphics.DrawImage(contentImage, new Rectangle(x, y, size.Width, size.Height));
        }
    }

    /// <summary>A Button with an Appearance and an ImageLocation (where Image stands against the text).</summary>
    public class SimpleButton : Button
    {
        private readonly AppearanceObject appearance = new AppearanceObject();
        private ImageLocation imageLocation;

        public SimpleButton()
        {
            appearance.Bind(this);
        }

        public AppearanceObject Appearance
        {
            get { return appearance; }
        }

        public ImageLocation ImageLocation
        {
            get { return imageLocation; }
            set
            {
                imageLocation = value;
                switch (value)
                {
                    case ImageLocation.TopCenter:
                    case ImageLocation.TopLeft:
                    case ImageLocation.TopRight:
                        TextImageRelation = TextImageRelation.ImageAboveText;
                        ImageAlign = ContentAlignment.TopCenter;
                        break;
                    case ImageLocation.BottomCenter:
                    case ImageLocation.BottomLeft:
                    case ImageLocation.BottomRight:
                        TextImageRelation = TextImageRelation.TextAboveImage;
                        ImageAlign = ContentAlignment.BottomCenter;
                        break;
                    case ImageLocation.MiddleRight:
                        TextImageRelation = TextImageRelation.TextBeforeImage;
                        ImageAlign = ContentAlignment.MiddleRight;
                        break;
                    case ImageLocation.MiddleCenter:
                        TextImageRelation = TextImageRelation.Overlay;
                        ImageAlign = ContentAlignment.MiddleCenter;
                        break;
                    default:
                        TextImageRelation = TextImageRelation.ImageBeforeText;
                        ImageAlign = ContentAlignment.MiddleLeft;
                        break;
                }
            }
        }
    }

    /// <summary>
    /// A Label with an Appearance. AutoSizeMode: Default/Horizontal size the label to its text (AutoSize),
    /// None keeps the size given, Vertical keeps the width and grows the height to the wrapped text.
    /// </summary>
    public class LabelControl : Label
    {
        private readonly AppearanceObject appearance = new AppearanceObject();
        private LabelAutoSizeMode autoSizeMode = LabelAutoSizeMode.Default;
        private bool adjusting;

        public LabelControl()
        {
            appearance.Bind(this);
            base.AutoSize = true;
        }

        public AppearanceObject Appearance
        {
            get { return appearance; }
        }

        public LabelAutoSizeMode AutoSizeMode
        {
            get { return autoSizeMode; }
            set
            {
                autoSizeMode = value;
                base.AutoSize = value == LabelAutoSizeMode.Default || value == LabelAutoSizeMode.Horizontal;
                AdjustHeight();
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            AdjustHeight();
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            AdjustHeight();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            AdjustHeight();
        }

        private void AdjustHeight()
        {
            if (autoSizeMode != LabelAutoSizeMode.Vertical || adjusting)
                return;
            if (Dock == DockStyle.Fill || Dock == DockStyle.Left || Dock == DockStyle.Right)
                return;
            adjusting = true;
            try
            {
                int width = Math.Max(1, ClientSize.Width - Padding.Horizontal);
                int height = string.IsNullOrEmpty(Text)
                    ? Font.Height
                    : TextRenderer.MeasureText(Text, Font, new Size(width, int.MaxValue), TextFormatFlags.WordBreak).Height;
                height += Padding.Vertical + (Height - ClientSize.Height);
                if (Height != height)
                    Height = height;
            }
            finally
            {
                adjusting = false;
            }
        }
    }

    /// <summary>A TextBox with EditValue (its text) and Properties (PasswordChar, ReadOnly, MaxLength, Appearance).</summary>
    public class TextEdit : TextBox
    {
        private readonly RepositoryItemTextEdit properties = new RepositoryItemTextEdit();

        public TextEdit()
        {
            properties.Attach(this);
        }

        public RepositoryItemTextEdit Properties
        {
            get { return properties; }
        }

        /// <summary>The text; setting null empties it.</summary>
        public object EditValue
        {
            get { return Text; }
            set { Text = value == null ? string.Empty : Convert.ToString(value); }
        }
    }

    /// <summary>A LinkLabel showing EditValue as a link; a click opens the link (http(s) or file) when it can.</summary>
    public class HyperLinkEdit : LinkLabel
    {
        private readonly RepositoryItemHyperLinkEdit properties = new RepositoryItemHyperLinkEdit();

        public HyperLinkEdit()
        {
            properties.Attach(this);
        }

        public RepositoryItemHyperLinkEdit Properties
        {
            get { return properties; }
        }

        public object EditValue
        {
            get { return Text; }
            set { Text = value == null ? string.Empty : Convert.ToString(value); }
        }

        protected override void OnLinkClicked(LinkLabelLinkClickedEventArgs e)
        {
            base.OnLinkClicked(e);
            if (string.IsNullOrEmpty(Text))
                return;
            try
            {
                Process.Start(Text);
            }
            catch (Exception)
            {
                // no program opens the link here: nothing to do
            }
        }
    }

    /// <summary>A CheckBox whose Properties.Caption is its text.</summary>
    public class CheckEdit : CheckBox
    {
        private readonly RepositoryItemCheckEdit properties = new RepositoryItemCheckEdit();

        public CheckEdit()
        {
            properties.Attach(this);
        }

        public RepositoryItemCheckEdit Properties
        {
            get { return properties; }
        }
    }

    /// <summary>A PictureBox (image centered, not scaled) whose EditValue is its image.</summary>
    public class PictureEdit : PictureBox
    {
        private readonly RepositoryItemPictureEdit properties = new RepositoryItemPictureEdit();

        public PictureEdit()
        {
            SizeMode = PictureBoxSizeMode.CenterImage;
            properties.Attach(this);
        }

        public RepositoryItemPictureEdit Properties
        {
            get { return properties; }
        }

        public object EditValue
        {
            get { return Image; }
            set { Image = value as Image; }
        }
    }

    /// <summary>A ProgressBar whose Position is its value (kept within Properties.Minimum..Maximum).</summary>
    public class ProgressBarControl : ProgressBar
    {
        private readonly RepositoryItemProgressBar properties = new RepositoryItemProgressBar();

        public ProgressBarControl()
        {
            properties.Attach(this);
        }

        public RepositoryItemProgressBar Properties
        {
            get { return properties; }
        }

        public int Position
        {
            get { return Value; }
            set { Value = Math.Max(Minimum, Math.Min(Maximum, value)); }
        }
    }

    public delegate void ListBoxDrawItemEventHandler(object sender, ListBoxDrawItemEventArgs e);

    /// <summary>Arguments of ListBoxControl.DrawItem: set Handled after drawing the item yourself.</summary>
    public class ListBoxDrawItemEventArgs : EventArgs
    {
        internal ListBoxDrawItemEventArgs(GraphicsCache cache, AppearanceObject appearance, Rectangle bounds, int index, object item, DrawItemState state)
        {
            Cache = cache;
            Appearance = appearance;
            Bounds = bounds;
            Index = index;
            Item = item;
            State = state;
        }

        public GraphicsCache Cache { get; private set; }

        public Graphics Graphics
        {
            get { return Cache.Graphics; }
        }

        /// <summary>The item's colors and font (selection colors when the item is selected).</summary>
        public AppearanceObject Appearance { get; private set; }

        public Rectangle Bounds { get; private set; }

        public int Index { get; private set; }

        public object Item { get; private set; }

        public DrawItemState State { get; private set; }

        public bool Handled { get; set; }
    }

    /// <summary>
    /// A ListBox (owner-drawn: DrawItem is raised for every item after its background is filled; if no handler
    /// sets Handled the item text is drawn). Setting SelectedIndex out of range is ignored. Refresh() re-reads a
    /// DataSource list that does not report its changes (e.g. a List&lt;T&gt;).
    /// </summary>
    public class ListBoxControl : ListBox, ISupportInitialize
    {
        private readonly AppearanceObject appearance = new AppearanceObject();
        private readonly UserLookAndFeel lookAndFeel = new UserLookAndFeel();

        public ListBoxControl()
        {
            DrawMode = DrawMode.OwnerDrawFixed;
            IntegralHeight = false;
            appearance.Bind(this);
        }

        public AppearanceObject Appearance
        {
            get { return appearance; }
        }

        public UserLookAndFeel LookAndFeel
        {
            get { return lookAndFeel; }
        }

        public new event ListBoxDrawItemEventHandler DrawItem;

        public override int SelectedIndex
        {
            get { return base.SelectedIndex; }
            set
            {
                if (value < -1 || value >= Items.Count)
                    return;
                base.SelectedIndex = value;
            }
        }

        public override void Refresh()
        {
            object dataSource = DataSource;
            if (dataSource != null && !(dataSource is IBindingList))
            {
                string displayMember = DisplayMember;
                string valueMember = ValueMember;
                DataSource = null;
                DataSource = dataSource;
                DisplayMember = displayMember;
                ValueMember = valueMember;
            }
            base.Refresh();
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            if (e.Index < 0 || e.Index >= Items.Count)
            {
                e.DrawBackground();
                return;
            }
            object item = Items[e.Index];
            bool selected = (e.State & DrawItemState.Selected) != 0;
            AppearanceObject itemAppearance = new AppearanceObject();
            itemAppearance.BackColor = selected ? SystemColors.Highlight : BackColor;
            itemAppearance.ForeColor = selected ? SystemColors.HighlightText : ForeColor;
            itemAppearance.Font = Font;
            using (GraphicsCache cache = new GraphicsCache(e.Graphics))
            {
                e.Graphics.FillRectangle(itemAppearance.GetBackBrush(cache), e.Bounds);
                ListBoxDrawItemEventArgs args = new ListBoxDrawItemEventArgs(cache, itemAppearance, e.Bounds, e.Index, item, e.State);
                ListBoxDrawItemEventHandler handler = DrawItem;
                if (handler != null)
                    handler(this, args);
                if (args.Handled)
                    return;
                using (StringFormat format = new StringFormat())
                {
                    format.LineAlignment = StringAlignment.Center;
                    format.Trimming = StringTrimming.EllipsisCharacter;
                    e.Graphics.DrawString(GetItemText(item), Font, cache.GetSolidBrush(itemAppearance.ForeColor), e.Bounds, format);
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

    /// <summary>
    /// A CheckedListBox whose items are CheckedListBoxItem (Value, Description, CheckState, Enabled).
    /// Items of Enabled false cannot be checked or unchecked by the user. SelectionMode is only kept
    /// (the WinForms list allows one selection, which checking needs).
    /// </summary>
    public class CheckedListBoxControl : CheckedListBox, ISupportInitialize
    {
        private readonly AppearanceObject appearance = new AppearanceObject();
        private readonly CheckedListBoxItemCollection items;
        private BorderStyles borderStyle = BorderStyles.Default;
        private SelectionMode selectionMode = SelectionMode.One;

        public CheckedListBoxControl()
        {
            items = new CheckedListBoxItemCollection(this);
            IntegralHeight = false;
            appearance.Bind(this);
        }

        public AppearanceObject Appearance
        {
            get { return appearance; }
        }

        public new CheckedListBoxItemCollection Items
        {
            get { return items; }
        }

        internal ObjectCollection BaseItems
        {
            get { return base.Items; }
        }

        /// <summary>The items whose CheckState is Checked, in list order.</summary>
        public new List<CheckedListBoxItem> CheckedItems
        {
            get
            {
                List<CheckedListBoxItem> result = new List<CheckedListBoxItem>();
                for (int i = 0; i < base.Items.Count; i++)
                {
                    if (GetItemCheckState(i) == CheckState.Checked)
                        result.Add((CheckedListBoxItem)base.Items[i]);
                }
                return result;
            }
        }

        public new BorderStyles BorderStyle
        {
            get { return borderStyle; }
            set
            {
                borderStyle = value;
                base.BorderStyle = value == BorderStyles.Default ? System.Windows.Forms.BorderStyle.Fixed3D : Borders.ToWinForms(value);
            }
        }

        public new SelectionMode SelectionMode
        {
            get { return selectionMode; }
            set { selectionMode = value; }
        }

        public bool HotTrackItems { get; set; }

        public HotTrackSelectMode HotTrackSelectMode { get; set; }

        protected override void OnItemCheck(ItemCheckEventArgs ice)
        {
            if (ice.Index >= 0 && ice.Index < base.Items.Count)
            {
                CheckedListBoxItem item = base.Items[ice.Index] as CheckedListBoxItem;
                if (item != null && !item.Enabled && !item.SettingState)
                    ice.NewValue = ice.CurrentValue;
            }
            base.OnItemCheck(ice);
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    /// <summary>Message boxes: plain System.Windows.Forms.MessageBox.</summary>
    public static class XtraMessageBox
    {
        public static DialogResult Show(string text, string caption)
        {
            return MessageBox.Show(text, caption ?? string.Empty);
        }

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return MessageBox.Show(text, caption ?? string.Empty, buttons, icon);
        }

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            return MessageBox.Show(text, caption ?? string.Empty, buttons, icon, defaultButton);
        }
    }
}

namespace DevExpress.XtraEditors.Controls
{
    public enum BorderStyles { Default, NoBorder, Simple, Flat, HotFlat, UltraFlat, Style3D, Office2003 }

    public enum TextEditStyles { Standard, DisableTextEditor, HideTextEditor }

    public enum ButtonPredefines { Glyph, Close, Right, Left, Up, Down, OK, Plus, Minus, Ellipsis, Delete, Undo, Redo, Combo, DropDown, Search, Clear }

    /// <summary>A button of a button editor (only its kind is kept: the grid shows no editor buttons).</summary>
    public class EditorButton
    {
        public EditorButton(ButtonPredefines kind)
        {
        }
    }

    public class EditorButtonCollection : Collection<EditorButton>
    {
        public void AddRange(EditorButton[] buttons)
        {
            foreach (EditorButton button in buttons)
                Add(button);
        }
    }

    /// <summary>An item of an image combo box: a value shown as the image ImageIndex of the editor's SmallImages.</summary>
    public class ImageComboBoxItem
    {
        public ImageComboBoxItem(string description, object value, int imageIndex)
        {
            Description = description;
            Value = value;
            ImageIndex = imageIndex;
        }

        public string Description { get; private set; }

        public object Value { get; private set; }

        public int ImageIndex { get; private set; }
    }

    public class ImageComboBoxItemCollection : Collection<ImageComboBoxItem>
    {
        public void AddRange(ImageComboBoxItem[] items)
        {
            foreach (ImageComboBoxItem item in items)
                Add(item);
        }
    }

    /// <summary>An item of a CheckedListBoxControl; its CheckState is the one shown by the list it is in.</summary>
    public class CheckedListBoxItem
    {
        private CheckState checkState;
        internal CheckedListBoxControl Owner;
        internal bool SettingState;

        internal CheckedListBoxItem(object value, string description, CheckState checkState, bool enabled)
        {
            Value = value;
            Description = description;
            this.checkState = checkState;
            Enabled = enabled;
        }

        public object Value { get; set; }

        public string Description { get; set; }

        public bool Enabled { get; set; }

        public CheckState CheckState
        {
            get
            {
                int index = Owner == null ? -1 : Owner.BaseItems.IndexOf(this);
                return index < 0 ? checkState : Owner.GetItemCheckState(index);
            }
            set
            {
                checkState = value;
                int index = Owner == null ? -1 : Owner.BaseItems.IndexOf(this);
                if (index < 0)
                    return;
                SettingState = true;
                try
                {
                    Owner.SetItemCheckState(index, value);
                }
                finally
                {
                    SettingState = false;
                }
            }
        }

        public override string ToString()
        {
            if (Description != null)
                return Description;
            return Value == null ? string.Empty : Value.ToString();
        }
    }

    /// <summary>The items of a CheckedListBoxControl.</summary>
    public class CheckedListBoxItemCollection
    {
        private readonly CheckedListBoxControl owner;

        internal CheckedListBoxItemCollection(CheckedListBoxControl owner)
        {
            this.owner = owner;
        }

        public int Count
        {
            get { return owner.BaseItems.Count; }
        }

        public CheckedListBoxItem this[int index]
        {
            get { return (CheckedListBoxItem)owner.BaseItems[index]; }
        }

        /// <summary>Adds an item showing <paramref name="description"/> in the given check state; returns its index.</summary>
        public int Add(object value, string description, CheckState checkState, bool enabled)
        {
            CheckedListBoxItem item = new CheckedListBoxItem(value, description, checkState, enabled);
            int index = owner.BaseItems.Add(item);
            item.Owner = owner;
            item.CheckState = checkState;
            return index;
        }

        public void Clear()
        {
            foreach (object item in owner.BaseItems)
            {
                CheckedListBoxItem listItem = item as CheckedListBoxItem;
                if (listItem != null)
                    listItem.Owner = null;
            }
            owner.BaseItems.Clear();
        }
    }
}

namespace DevExpress.XtraEditors.Repository
{
    /// <summary>
    /// Settings of an editor. Inside an editor control (its Properties) the settings are copied to the control
    /// as they are set; standalone (in a grid) they say how a cell shows its value.
    /// </summary>
    public class RepositoryItem : Component, ISupportInitialize
    {
        private readonly AppearanceObject appearance = new AppearanceObject();
        private readonly UserLookAndFeel lookAndFeel = new UserLookAndFeel();
        private readonly FormatInfo editFormat = new FormatInfo();
        private BorderStyles borderStyle = BorderStyles.Default;
        private bool allowFocused = true;
        private bool readOnly;

        internal Control OwnerEdit { get; private set; }

        internal void Attach(Control owner)
        {
            OwnerEdit = owner;
            appearance.Bind(owner);
        }

        public string Name { get; set; }

        public AppearanceObject Appearance
        {
            get { return appearance; }
        }

        public UserLookAndFeel LookAndFeel
        {
            get { return lookAndFeel; }
        }

        public FormatInfo EditFormat
        {
            get { return editFormat; }
        }

        public BorderStyles BorderStyle
        {
            get { return borderStyle; }
            set
            {
                borderStyle = value;
                if (OwnerEdit != null && value != BorderStyles.Default)
                    DevExpress.XtraEditors.Borders.Apply(OwnerEdit, value);
            }
        }

        /// <summary>Text shown for an empty value (kept only).</summary>
        public string NullText { get; set; }

        /// <summary>False takes the editor out of the tab order.</summary>
        public bool AllowFocused
        {
            get { return allowFocused; }
            set
            {
                allowFocused = value;
                if (OwnerEdit != null)
                    OwnerEdit.TabStop = value;
            }
        }

        public bool AutoHeight { get; set; }

        public bool ReadOnly
        {
            get { return readOnly; }
            set
            {
                readOnly = value;
                TextBoxBase textBox = OwnerEdit as TextBoxBase;
                if (textBox != null)
                    textBox.ReadOnly = value;
            }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    public class RepositoryItemTextEdit : RepositoryItem
    {
        private char passwordChar;
        private int maxLength;

        public char PasswordChar
        {
            get { return passwordChar; }
            set
            {
                passwordChar = value;
                TextBox textBox = OwnerEdit as TextBox;
                if (textBox != null)
                    textBox.PasswordChar = value;
            }
        }

        /// <summary>Maximum text length; 0 means no limit.</summary>
        public int MaxLength
        {
            get { return maxLength; }
            set
            {
                maxLength = value;
                TextBox textBox = OwnerEdit as TextBox;
                if (textBox != null)
                    textBox.MaxLength = value > 0 ? value : 32767;
            }
        }

        public TextEditStyles TextEditStyle { get; set; }
    }

    /// <summary>Multi-line text: a grid cell with it wraps its text.</summary>
    public class RepositoryItemMemoEdit : RepositoryItemTextEdit
    {
    }

    /// <summary>A link: a grid cell with it shows its text as a link (blue, underlined).</summary>
    public class RepositoryItemHyperLinkEdit : RepositoryItemTextEdit
    {
        public bool SingleClick { get; set; }
    }

    /// <summary>Shows a value as the image of its item (Items: value to ImageIndex in SmallImages).</summary>
    public class RepositoryItemImageComboBox : RepositoryItem
    {
        private readonly EditorButtonCollection buttons = new EditorButtonCollection();
        private readonly ImageComboBoxItemCollection items = new ImageComboBoxItemCollection();

        public EditorButtonCollection Buttons
        {
            get { return buttons; }
        }

        public ImageComboBoxItemCollection Items
        {
            get { return items; }
        }

        /// <summary>An ImageCollection (or an ImageList) with the items' images.</summary>
        public object SmallImages { get; set; }

        /// <summary>The image shown for <paramref name="value"/>, or null.</summary>
        internal Image GetImage(object value)
        {
            foreach (ImageComboBoxItem item in items)
            {
                if (Equals(item.Value, value) || (item.Value != null && value != null && item.Value.ToString() == value.ToString()))
                {
                    if (item.ImageIndex < 0)
                        return null;
                    ImageCollection collection = SmallImages as ImageCollection;
                    if (collection != null)
                        return collection.Images[item.ImageIndex];
                    ImageList list = SmallImages as ImageList;
                    if (list != null && item.ImageIndex < list.Images.Count)
                        return list.Images[item.ImageIndex];
                    return null;
                }
            }
            return null;
        }
    }

    public class RepositoryItemCheckEdit : RepositoryItem
    {
        private string caption = string.Empty;
        private bool autoWidth;

        /// <summary>The check box's text.</summary>
        public string Caption
        {
            get { return OwnerEdit != null ? OwnerEdit.Text : caption; }
            set
            {
                caption = value;
                if (OwnerEdit != null)
                    OwnerEdit.Text = value;
            }
        }

        /// <summary>True sizes the check box to its caption.</summary>
        public bool AutoWidth
        {
            get { return autoWidth; }
            set
            {
                autoWidth = value;
                if (OwnerEdit != null)
                    OwnerEdit.AutoSize = value;
            }
        }
    }

    public class RepositoryItemPictureEdit : RepositoryItem
    {
        public bool ShowMenu { get; set; }
    }

    public class RepositoryItemProgressBar : RepositoryItem
    {
        private int minimum;
        private int maximum = 100;
        private int step = 10;

        private ProgressBar Bar
        {
            get { return OwnerEdit as ProgressBar; }
        }

        public int Minimum
        {
            get { return minimum; }
            set
            {
                minimum = value;
                if (Bar != null)
                    Bar.Minimum = value;
            }
        }

        public int Maximum
        {
            get { return maximum; }
            set
            {
                maximum = value;
                if (Bar != null)
                    Bar.Maximum = value;
            }
        }

        public int Step
        {
            get { return step; }
            set
            {
                step = value;
                if (Bar != null)
                    Bar.Step = value;
            }
        }

        /// <summary>Show the percentage on the bar (kept only: the WinForms bar has no text).</summary>
        public bool ShowTitle { get; set; }
    }

    /// <summary>The repository items of a grid.</summary>
    public class RepositoryItemCollection : Collection<RepositoryItem>
    {
        public void AddRange(RepositoryItem[] items)
        {
            foreach (RepositoryItem item in items)
                Add(item);
        }
    }
}
