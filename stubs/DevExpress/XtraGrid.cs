// Stand-in for DevExpress DevExpress.XtraGrid (+ .Columns, .Views.Base, .Views.Grid, .Views.Grid.ViewInfo) (not the real library): plain WinForms, only the members InstHost calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace DevExpress.XtraGrid
{
    /// <summary>The views of a grid (designer list).</summary>
    public class ViewRepositoryCollection : Collection<BaseView>
    {
        public void AddRange(BaseView[] views)
        {
            foreach (BaseView view in views)
                Add(view);
        }
    }

    /// <summary>
    /// A grid showing the rows of DataSource (an IList such as a List&lt;T&gt;, or an IListSource) through its
    /// MainView (a GridView) in a read-only DataGridView. The rows are read again when DataSource is set and on
    /// RefreshDataSource() / GridView.RefreshData(); the view's options are applied then too.
    /// </summary>
    public class GridControl : Panel, ISupportInitialize
    {
        private readonly DataGridView grid;
        private readonly RepositoryItemCollection repositoryItems = new RepositoryItemCollection();
        private readonly ViewRepositoryCollection viewCollection = new ViewRepositoryCollection();
        private object dataSource;
        private BaseView mainView;
        private bool initializing;

        public GridControl()
        {
            grid = new DataGridView();
            grid.Dock = DockStyle.Fill;
            grid.ReadOnly = true;
            grid.AllowUserToAddRows = false;
            grid.AllowUserToDeleteRows = false;
            grid.AllowUserToResizeRows = false;
            grid.AllowUserToOrderColumns = false;
            grid.AutoGenerateColumns = false;
            grid.MultiSelect = false;
            grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            grid.BackgroundColor = SystemColors.Window;
            grid.CellPainting += OnCellPainting;
            grid.CellMouseClick += OnCellMouseClick;
            grid.ColumnWidthChanged += delegate { AdjustRowHeights(); };
            grid.SizeChanged += delegate { AdjustRowHeights(); };
            Controls.Add(grid);
        }

        internal DataGridView Grid
        {
            get { return grid; }
        }

        /// <summary>The rows: an IList (e.g. List&lt;T&gt;) or an IListSource; null shows no row.</summary>
        public object DataSource
        {
            get { return dataSource; }
            set
            {
                dataSource = value;
                RefreshDataSource();
            }
        }

        public BaseView MainView
        {
            get { return mainView; }
            set
            {
                mainView = value;
                if (value != null)
                    value.GridControl = this;
                RefreshDataSource();
            }
        }

        public RepositoryItemCollection RepositoryItems
        {
            get { return repositoryItems; }
        }

        public ViewRepositoryCollection ViewCollection
        {
            get { return viewCollection; }
        }

        /// <summary>Reads the rows of DataSource again.</summary>
        public void RefreshDataSource()
        {
            if (initializing)
                return;
            GridView view = mainView as GridView;
            if (view != null)
                view.Populate();
            else
            {
                grid.Rows.Clear();
                grid.Columns.Clear();
            }
        }

        internal IList DataList
        {
            get
            {
                IListSource source = dataSource as IListSource;
                if (source != null)
                    return source.GetList();
                IList list = dataSource as IList;
                if (list != null)
                    return list;
                IEnumerable items = dataSource as IEnumerable;
                if (items == null || dataSource is string)
                    return null;
                ArrayList copy = new ArrayList();
                foreach (object item in items)
                    copy.Add(item);
                return copy;
            }
        }

        public void BeginInit()
        {
            initializing = true;
        }

        public void EndInit()
        {
            initializing = false;
            RefreshDataSource();
        }

        private void AdjustRowHeights()
        {
            GridView view = mainView as GridView;
            if (view != null)
                view.AdjustRowHeights();
        }

        private void OnCellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            GridView view = mainView as GridView;
            if (view != null)
                view.PaintCell(e);
        }

        private void OnCellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            GridView view = mainView as GridView;
            if (view != null)
                view.CellClicked(e);
        }
    }
}

namespace DevExpress.XtraGrid.Columns
{
    /// <summary>Column options (AllowSize and ShowCaption are used; the grid is read-only, the rest is kept).</summary>
    public class OptionsColumn
    {
        public OptionsColumn()
        {
            AllowEdit = true;
            AllowFocus = true;
            AllowIncrementalSearch = true;
            AllowMove = true;
            AllowShowHide = true;
            AllowSize = true;
            ShowCaption = true;
            ShowInCustomizationForm = true;
            ShowInExpressionEditor = true;
        }

        public bool AllowEdit { get; set; }
        public bool AllowFocus { get; set; }
        public DefaultBoolean AllowGroup { get; set; }
        public bool AllowIncrementalSearch { get; set; }
        public DefaultBoolean AllowMerge { get; set; }
        public bool AllowMove { get; set; }
        public bool AllowShowHide { get; set; }
        public bool AllowSize { get; set; }
        public DefaultBoolean AllowSort { get; set; }
        public bool ReadOnly { get; set; }
        public bool ShowCaption { get; set; }
        public bool ShowInCustomizationForm { get; set; }
        public bool ShowInExpressionEditor { get; set; }
    }

    /// <summary>
    /// A column showing the public property FieldName (matched ignoring case) of each row object. An Image value,
    /// or a ColumnEdit of RepositoryItemImageComboBox / RepositoryItemPictureEdit, makes an image column.
    /// Visible is VisibleIndex &gt;= 0; MinWidth = MaxWidth gives a fixed width, other columns share the width.
    /// </summary>
    public class GridColumn
    {
        private readonly AppearanceObject appearanceCell = new AppearanceObject();
        private readonly OptionsColumn optionsColumn = new OptionsColumn();
        private int visibleIndex = -1;

        internal GridColumnCollection Collection { get; set; }

        public string Name { get; set; }

        public string FieldName { get; set; }

        public string Caption { get; set; }

        public int Width { get; set; }

        public int MinWidth { get; set; }

        public int MaxWidth { get; set; }

        public RepositoryItem ColumnEdit { get; set; }

        /// <summary>Kept only: a column whose FieldName names a property shows that property.</summary>
        public DevExpress.Data.UnboundColumnType UnboundType { get; set; }

        public AppearanceObject AppearanceCell
        {
            get { return appearanceCell; }
        }

        public OptionsColumn OptionsColumn
        {
            get { return optionsColumn; }
        }

        public int VisibleIndex
        {
            get { return visibleIndex; }
            set { visibleIndex = value < 0 ? -1 : value; }
        }

        /// <summary>True puts a hidden column last; false hides the column (VisibleIndex -1).</summary>
        public bool Visible
        {
            get { return visibleIndex >= 0; }
            set
            {
                if (!value)
                    visibleIndex = -1;
                else if (visibleIndex < 0)
                    visibleIndex = Collection == null ? 0 : Collection.Count;
            }
        }
    }

    /// <summary>The columns of a view; the string indexer finds a column by FieldName (null when none).</summary>
    public class GridColumnCollection : Collection<GridColumn>
    {
        public GridColumn this[string fieldName]
        {
            get
            {
                foreach (GridColumn column in this)
                {
                    if (string.Equals(column.FieldName, fieldName, StringComparison.Ordinal))
                        return column;
                }
                foreach (GridColumn column in this)
                {
                    if (string.Equals(column.FieldName, fieldName, StringComparison.OrdinalIgnoreCase))
                        return column;
                }
                return null;
            }
        }

        public void AddRange(GridColumn[] columns)
        {
            foreach (GridColumn column in columns)
                Add(column);
        }

        protected override void InsertItem(int index, GridColumn item)
        {
            base.InsertItem(index, item);
            item.Collection = this;
        }
    }
}

namespace DevExpress.XtraGrid.Views.Base
{
    public enum ShowButtonModeEnum { Default, ShowAlways, ShowForFocusedCell, ShowForFocusedRow, ShowOnlyInEditor }

    public delegate void RowCellCustomDrawEventHandler(object sender, RowCellCustomDrawEventArgs e);

    /// <summary>Raised for each cell before it is drawn (its background is drawn already); Handled skips the default content.</summary>
    public class RowCellCustomDrawEventArgs : EventArgs
    {
        internal RowCellCustomDrawEventArgs(GraphicsCache cache, Rectangle bounds, AppearanceObject appearance, int rowHandle, GridColumn column, object cellValue, string displayText)
        {
            Cache = cache;
            Bounds = bounds;
            Appearance = appearance;
            RowHandle = rowHandle;
            Column = column;
            CellValue = cellValue;
            DisplayText = displayText;
        }

        public GraphicsCache Cache { get; private set; }

        public Graphics Graphics
        {
            get { return Cache.Graphics; }
        }

        public Rectangle Bounds { get; private set; }

        public AppearanceObject Appearance { get; private set; }

        public int RowHandle { get; private set; }

        public GridColumn Column { get; private set; }

        /// <summary>The row object's value (not the displayed text or image).</summary>
        public object CellValue { get; private set; }

        public string DisplayText { get; private set; }

        public bool Handled { get; set; }
    }

    /// <summary>A view of a GridControl.</summary>
    public class BaseView : Component, ISupportInitialize
    {
        public string Name { get; set; }

        public GridControl GridControl { get; set; }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    public enum DrawFocusRectStyle { None, CellFocus, RowFocus, RowFullFocus }

    public delegate void RowCellClickEventHandler(object sender, RowCellClickEventArgs e);

    public delegate void CustomRowCellEditEventHandler(object sender, CustomRowCellEditEventArgs e);

    /// <summary>A click on a cell: its row handle, column, value and the mouse button.</summary>
    public class RowCellClickEventArgs : MouseEventArgs
    {
        internal RowCellClickEventArgs(MouseEventArgs mouse, int rowHandle, GridColumn column, object cellValue)
            : base(mouse.Button, mouse.Clicks, mouse.X, mouse.Y, mouse.Delta)
        {
            RowHandle = rowHandle;
            Column = column;
            CellValue = cellValue;
        }

        public int RowHandle { get; private set; }

        public GridColumn Column { get; private set; }

        public object CellValue { get; private set; }
    }

    /// <summary>Lets a handler choose the repository item (how the value shows) of one cell.</summary>
    public class CustomRowCellEditEventArgs : EventArgs
    {
        internal CustomRowCellEditEventArgs(int rowHandle, GridColumn column, RepositoryItem repositoryItem)
        {
            RowHandle = rowHandle;
            Column = column;
            RepositoryItem = repositoryItem;
        }

        public int RowHandle { get; private set; }

        public GridColumn Column { get; private set; }

        public RepositoryItem RepositoryItem { get; set; }
    }

    /// <summary>View options, applied when the rows are (re)loaded (the others are kept only).</summary>
    public class GridOptionsView
    {
        public GridOptionsView()
        {
            ShowColumnHeaders = true;
            ShowDetailButtons = true;
            ShowGroupExpandCollapseButtons = true;
            ShowGroupPanel = true;
            ShowHorzLines = true;
            ShowIndicator = true;
            ShowPreviewLines = true;
            ShowVertLines = true;
        }

        public bool AllowHtmlDrawHeaders { get; set; }
        /// <summary>Rows grow to show all of their (wrapped) text.</summary>
        public bool RowAutoHeight { get; set; }
        public bool ShowColumnHeaders { get; set; }
        public bool ShowDetailButtons { get; set; }
        public bool ShowGroupExpandCollapseButtons { get; set; }
        public bool ShowGroupPanel { get; set; }
        public bool ShowHorzLines { get; set; }
        /// <summary>The row header column on the left.</summary>
        public bool ShowIndicator { get; set; }
        public bool ShowPreviewLines { get; set; }
        public bool ShowVertLines { get; set; }
    }

    /// <summary>Selection options: with both false the selected row is not highlighted.</summary>
    public class GridOptionsSelection
    {
        public GridOptionsSelection()
        {
            EnableAppearanceFocusedCell = true;
            EnableAppearanceFocusedRow = true;
        }

        public bool EnableAppearanceFocusedCell { get; set; }
        public bool EnableAppearanceFocusedRow { get; set; }
    }

    /// <summary>
    /// The table view of a GridControl. Row handles are the indexes of the rows in the data source (no sorting,
    /// grouping or filtering here). CustomRowCellEdit is raised per cell when the rows are loaded: a
    /// RepositoryItemHyperLinkEdit shows the text as a link, a RepositoryItemMemoEdit wraps it, a
    /// RepositoryItemImageComboBox shows the image of the item whose value matches.
    /// </summary>
    public class GridView : BaseView
    {
        private static Bitmap blankImage;

        private readonly GridColumnCollection columns = new GridColumnCollection();
        private readonly GridOptionsView optionsView = new GridOptionsView();
        private readonly GridOptionsSelection optionsSelection = new GridOptionsSelection();
        private BorderStyles borderStyle = BorderStyles.Default;

        public event RowCellClickEventHandler RowCellClick;

        public event RowCellCustomDrawEventHandler CustomDrawCell;

        public event CustomRowCellEditEventHandler CustomRowCellEdit;

        public GridColumnCollection Columns
        {
            get { return columns; }
        }

        public GridOptionsView OptionsView
        {
            get { return optionsView; }
        }

        public GridOptionsSelection OptionsSelection
        {
            get { return optionsSelection; }
        }

        public BorderStyles BorderStyle
        {
            get { return borderStyle; }
            set { borderStyle = value; }
        }

        public DrawFocusRectStyle FocusRectStyle { get; set; }

        public ShowButtonModeEnum ShowButtonMode { get; set; }

        /// <summary>An ImageCollection for the view (kept only).</summary>
        public object Images { get; set; }

        public int RowCount
        {
            get
            {
                IList list = GridControl == null ? null : GridControl.DataList;
                return list == null ? 0 : list.Count;
            }
        }

        /// <summary>The row object, or null for a handle out of range.</summary>
        public object GetRow(int rowHandle)
        {
            IList list = GridControl == null ? null : GridControl.DataList;
            if (list == null || rowHandle < 0 || rowHandle >= list.Count)
                return null;
            return list[rowHandle];
        }

        /// <summary>The value of the column's FieldName property of the row (null when there is none).</summary>
        public object GetRowCellValue(int rowHandle, GridColumn column)
        {
            object row = GetRow(rowHandle);
            if (row == null || column == null || string.IsNullOrEmpty(column.FieldName))
                return null;
            PropertyDescriptor property = TypeDescriptor.GetProperties(row).Find(column.FieldName, true);
            return property == null ? null : property.GetValue(row);
        }

        public int GetDataSourceRowIndex(int rowHandle)
        {
            return rowHandle;
        }

        public int GetRowHandle(int dataSourceIndex)
        {
            return dataSourceIndex;
        }

        public int GetVisibleIndex(int rowHandle)
        {
            return rowHandle;
        }

        /// <summary>Reads the rows again.</summary>
        public void RefreshData()
        {
            Populate();
        }

        /// <summary>The bounds of the rows on screen (RowsInfo[visibleIndex]).</summary>
        public GridViewInfo GetViewInfo()
        {
            GridViewInfo info = new GridViewInfo();
            if (GridControl == null)
                return info;
            DataGridView grid = GridControl.Grid;
            for (int i = 0; i < grid.Rows.Count; i++)
                info.RowsInfo.Add(new GridRowInfo(i, grid.GetRowDisplayRectangle(i, false)));
            return info;
        }

        private List<GridColumn> VisibleColumns()
        {
            List<GridColumn> visible = new List<GridColumn>();
            foreach (GridColumn column in columns)
            {
                if (column.Visible)
                    visible.Add(column);
            }
            visible.Sort((a, b) => a.VisibleIndex.CompareTo(b.VisibleIndex));
            return visible;
        }

        private bool IsImageColumn(GridColumn column, IList rows)
        {
            if (column.ColumnEdit is RepositoryItemImageComboBox || column.ColumnEdit is RepositoryItemPictureEdit)
                return true;
            if (rows == null || rows.Count == 0 || rows[0] == null)
                return false;
            PropertyDescriptor property = TypeDescriptor.GetProperties(rows[0]).Find(column.FieldName ?? string.Empty, true);
            return property != null && typeof(Image).IsAssignableFrom(property.PropertyType);
        }

        private static Image BlankImage
        {
            get
            {
                if (blankImage == null)
                {
                    blankImage = new Bitmap(1, 1);
                    blankImage.SetPixel(0, 0, Color.Transparent);
                }
                return blankImage;
            }
        }

        private static DataGridViewContentAlignment ToAlignment(AppearanceObject appearance)
        {
            HorzAlignment h = appearance.TextOptions.HAlignment;
            VertAlignment v = appearance.TextOptions.VAlignment;
            if (v == VertAlignment.Top)
                return h == HorzAlignment.Center ? DataGridViewContentAlignment.TopCenter : h == HorzAlignment.Far ? DataGridViewContentAlignment.TopRight : DataGridViewContentAlignment.TopLeft;
            if (v == VertAlignment.Bottom)
                return h == HorzAlignment.Center ? DataGridViewContentAlignment.BottomCenter : h == HorzAlignment.Far ? DataGridViewContentAlignment.BottomRight : DataGridViewContentAlignment.BottomLeft;
            return h == HorzAlignment.Center ? DataGridViewContentAlignment.MiddleCenter : h == HorzAlignment.Far ? DataGridViewContentAlignment.MiddleRight : DataGridViewContentAlignment.MiddleLeft;
        }

        /// <summary>Builds the columns and rows of the grid from the columns and the data source.</summary>
        internal void Populate()
        {
            if (GridControl == null)
                return;
            DataGridView grid = GridControl.Grid;
            IList rows = GridControl.DataList;
            List<GridColumn> visible = VisibleColumns();

            grid.SuspendLayout();
            try
            {
                grid.Rows.Clear();
                grid.Columns.Clear();
                ApplyOptions(grid);

                bool[] imageColumns = new bool[visible.Count];
                for (int c = 0; c < visible.Count; c++)
                {
                    GridColumn column = visible[c];
                    imageColumns[c] = IsImageColumn(column, rows);
                    DataGridViewColumn gridColumn;
                    if (imageColumns[c])
                    {
                        DataGridViewImageColumn imageColumn = new DataGridViewImageColumn();
                        imageColumn.ImageLayout = DataGridViewImageCellLayout.Normal;
                        imageColumn.DefaultCellStyle.NullValue = null;
                        gridColumn = imageColumn;
                    }
                    else
                    {
                        gridColumn = new DataGridViewTextBoxColumn();
                    }
                    gridColumn.Tag = column;
                    gridColumn.Name = column.Name ?? column.FieldName;
                    gridColumn.HeaderText = column.OptionsColumn.ShowCaption ? (column.Caption ?? column.FieldName) : string.Empty;
                    gridColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
                    gridColumn.DefaultCellStyle.Alignment = ToAlignment(column.AppearanceCell);
                    if (column.MaxWidth > 0 && column.MaxWidth == column.MinWidth)
                    {
                        gridColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
                        gridColumn.Width = column.MaxWidth;
                        gridColumn.Resizable = DataGridViewTriState.False;
                    }
                    else
                    {
                        gridColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                        gridColumn.MinimumWidth = Math.Max(2, column.MinWidth);
                        gridColumn.FillWeight = column.Width > 0 ? column.Width : 100;
                        gridColumn.Resizable = column.OptionsColumn.AllowSize ? DataGridViewTriState.True : DataGridViewTriState.False;
                    }
                    grid.Columns.Add(gridColumn);
                }

                int count = rows == null ? 0 : rows.Count;
                for (int r = 0; r < count; r++)
                {
                    object[] values = new object[visible.Count];
                    RepositoryItem[] edits = new RepositoryItem[visible.Count];
                    for (int c = 0; c < visible.Count; c++)
                    {
                        GridColumn column = visible[c];
                        object value = GetRowCellValue(r, column);
                        RepositoryItem edit = column.ColumnEdit;
                        CustomRowCellEditEventHandler handler = CustomRowCellEdit;
                        if (handler != null)
                        {
                            CustomRowCellEditEventArgs args = new CustomRowCellEditEventArgs(r, column, edit);
                            handler(this, args);
                            edit = args.RepositoryItem;
                        }
                        edits[c] = edit;
                        if (imageColumns[c])
                        {
                            RepositoryItemImageComboBox combo = edit as RepositoryItemImageComboBox;
                            Image image = combo != null ? combo.GetImage(value) : value as Image;
                            values[c] = image ?? BlankImage;
                        }
                        else
                        {
                            values[c] = value == null ? string.Empty : Convert.ToString(value);
                        }
                    }
                    int index = grid.Rows.Add(values);
                    DataGridViewRow row = grid.Rows[index];
                    for (int c = 0; c < visible.Count; c++)
                    {
                        if (edits[c] is RepositoryItemHyperLinkEdit)
                        {
                            row.Cells[c].Style.ForeColor = Color.Blue;
                            row.Cells[c].Style.Font = new Font(grid.Font, FontStyle.Underline);
                        }
                        if (edits[c] is RepositoryItemMemoEdit || optionsView.RowAutoHeight)
                            row.Cells[c].Style.WrapMode = DataGridViewTriState.True;
                    }
                }
                if (!optionsSelection.EnableAppearanceFocusedRow && !optionsSelection.EnableAppearanceFocusedCell)
                    grid.ClearSelection();
            }
            finally
            {
                grid.ResumeLayout();
            }
            AdjustRowHeights();
        }

        /// <summary>With OptionsView.RowAutoHeight, makes each row as high as its wrapped texts need.</summary>
        internal void AdjustRowHeights()
        {
            if (!optionsView.RowAutoHeight || GridControl == null)
                return;
            DataGridView grid = GridControl.Grid;
            int minimum = grid.RowTemplate.Height;
            foreach (DataGridViewRow row in grid.Rows)
            {
                int height = minimum;
                foreach (DataGridViewCell cell in row.Cells)
                {
                    string text = cell.Value as string;
                    if (string.IsNullOrEmpty(text) || cell.InheritedStyle.WrapMode != DataGridViewTriState.True)
                        continue;
                    DataGridViewCellStyle style = cell.InheritedStyle;
                    int width = Math.Max(1, grid.Columns[cell.ColumnIndex].Width - style.Padding.Horizontal - 4);
                    Size size = TextRenderer.MeasureText(text, style.Font ?? grid.Font, new Size(width, int.MaxValue),
                        TextFormatFlags.WordBreak | TextFormatFlags.TextBoxControl);
                    height = Math.Max(height, size.Height + style.Padding.Vertical + 6);
                }
                if (row.Height != height)
                    row.Height = height;
            }
        }

        private void ApplyOptions(DataGridView grid)
        {
            grid.ColumnHeadersVisible = optionsView.ShowColumnHeaders;
            grid.RowHeadersVisible = optionsView.ShowIndicator;
            if (optionsView.ShowHorzLines && optionsView.ShowVertLines)
                grid.CellBorderStyle = DataGridViewCellBorderStyle.Single;
            else if (optionsView.ShowHorzLines)
                grid.CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal;
            else if (optionsView.ShowVertLines)
                grid.CellBorderStyle = DataGridViewCellBorderStyle.SingleVertical;
            else
                grid.CellBorderStyle = DataGridViewCellBorderStyle.None;
            grid.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.None;
            grid.BorderStyle = borderStyle == BorderStyles.NoBorder ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle;
            grid.DefaultCellStyle.BackColor = SystemColors.Window;
            grid.DefaultCellStyle.ForeColor = SystemColors.WindowText;
            bool highlight = optionsSelection.EnableAppearanceFocusedRow || optionsSelection.EnableAppearanceFocusedCell;
            grid.DefaultCellStyle.SelectionBackColor = highlight ? SystemColors.Highlight : SystemColors.Window;
            grid.DefaultCellStyle.SelectionForeColor = highlight ? SystemColors.HighlightText : SystemColors.WindowText;
        }

        internal void PaintCell(DataGridViewCellPaintingEventArgs e)
        {
            RowCellCustomDrawEventHandler handler = CustomDrawCell;
            if (handler == null || e.RowIndex < 0 || e.ColumnIndex < 0 || GridControl == null)
                return;
            GridColumn column = GridControl.Grid.Columns[e.ColumnIndex].Tag as GridColumn;
            if (column == null)
                return;
            bool selected = (e.State & DataGridViewElementStates.Selected) != 0;
            e.PaintBackground(e.ClipBounds, selected);
            AppearanceObject appearance = new AppearanceObject();
            DataGridViewCellStyle style = e.CellStyle;
            appearance.BackColor = selected ? style.SelectionBackColor : style.BackColor;
            appearance.ForeColor = selected ? style.SelectionForeColor : style.ForeColor;
            appearance.Font = style.Font;
            using (GraphicsCache cache = new GraphicsCache(e.Graphics))
            {
                // the background in the colors the content is drawn with (inside the cell's grid lines)
                Rectangle inner = e.CellBounds;
                if (GridControl.Grid.CellBorderStyle != DataGridViewCellBorderStyle.None)
                    inner = new Rectangle(inner.X, inner.Y, inner.Width - 1, inner.Height - 1);
                e.Graphics.FillRectangle(appearance.GetBackBrush(cache), inner);
                object value = GetRowCellValue(e.RowIndex, column);
                RowCellCustomDrawEventArgs args = new RowCellCustomDrawEventArgs(cache, e.CellBounds, appearance, e.RowIndex, column,
                    value, value == null ? string.Empty : Convert.ToString(value));
                handler(this, args);
                if (!args.Handled)
                    e.PaintContent(e.ClipBounds);
            }
            e.Handled = true;
        }

        internal void CellClicked(DataGridViewCellMouseEventArgs e)
        {
            RowCellClickEventHandler handler = RowCellClick;
            if (handler == null || e.RowIndex < 0 || e.ColumnIndex < 0 || GridControl == null)
                return;
            GridColumn column = GridControl.Grid.Columns[e.ColumnIndex].Tag as GridColumn;
            if (column == null)
                return;
            handler(this, new RowCellClickEventArgs(e, e.RowIndex, column, GetRowCellValue(e.RowIndex, column)));
        }
    }
}

namespace DevExpress.XtraGrid.Views.Grid.ViewInfo
{
    /// <summary>A row on screen: its handle and bounds (empty when the row is scrolled out).</summary>
    public class GridRowInfo
    {
        internal GridRowInfo(int rowHandle, Rectangle bounds)
        {
            RowHandle = rowHandle;
            Bounds = bounds;
        }

        public int RowHandle { get; private set; }

        public Rectangle Bounds { get; private set; }
    }

    /// <summary>Layout of a GridView: RowsInfo[visibleIndex].</summary>
    public class GridViewInfo
    {
        private readonly List<GridRowInfo> rowsInfo = new List<GridRowInfo>();

        public List<GridRowInfo> RowsInfo
        {
            get { return rowsInfo; }
        }
    }
}
