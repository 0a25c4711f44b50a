/*
 * Shows which product requirements are missing or carry warnings, in a two-column grid of a status
 * icon and text. A caller sets Soft and calls Define, which hides the grid, shows a logo and
 * starts a worker thread. That thread evaluates each product's requirements, sorts them and
 * flattens them into GridItem rows. It then hands off to the UI thread to fill the grid and raise
 * Defined. When any requirement needs a reboot, it also records the time in the registry and
 * offers to restart Windows. The grid's event handlers show rows coded "8" as clickable links and
 * centre a requirement's icon over that requirement and its link row.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using InstHost.Forms;
using InstHost.Properties;
using InstInterface;
using InstInterface.Requirements;
using Microsoft.Win32;
using SupportLib.Services;

namespace InstHost
{
    /// <summary>
    /// Контрол для отображения отсутствующих требований
    /// </summary>
    public class RequirementsControl : DevExpress.XtraEditors.XtraUserControl
    {
        #region Private Fields

        /// <summary>
        /// Filled by the worker thread on each Define call; ContainsMissing, SystemPassed and
        /// Requirements read it, so their answers describe a finished check only after Defined has
        /// fired.
        /// </summary>
        private readonly List<ProductRequirement> _requirements;
        /// <summary>
        /// Products whose requirements are checked. The worker thread locks on this list object
        /// while reading it and skips evaluation entirely when it is null.
        /// </summary>
        private List<IProductInstallInstruction> _soft;

        /// <summary>
        /// Invoked on the UI thread once the grid has been filled, before any reboot prompt.
        /// </summary>
        public DotNet4Replacement.Action Defined;

        /// <summary>
        /// Only ever set to true by the worker thread, never cleared there, so a true from one
        /// Define call stays set for later calls.
        /// </summary>
        private bool _needReboot;

        private bool _showHeader;

        #endregion

        #region Public Properties

        public List<IProductInstallInstruction> Soft
        {
            get { return _soft; }
            set { _soft = value; }
        }

        public bool ContainsMissing
        {
            get
            {
                // True when at least one requirement is unavailable; an empty list gives false,
                // which makes SystemPassed true.
                return _requirements.ConvertAll(req => req.IsAvailable).Contains(false);
            }
        }

        /// <summary>
        /// Необходимое ПО
        /// </summary>
        public List<ProductRequirement> Requirements
        {
            get { return _requirements; }
        }

        public bool NeedReboot
        {
            get { return _needReboot; }
            set { _needReboot = value; }
        }

        public bool ShowHeader
        {
            get { return _showHeader; }
            set { _showHeader = value; }
        }

        public bool SystemPassed
        {
            get { return !ContainsMissing; }
        }

        #endregion

        /// <summary>
        /// Конструктор
        /// </summary>
        public RequirementsControl()
        {
            _requirements = new List<ProductRequirement>();

            InitializeComponent();

            NeedReboot = false;
        }

        /// <summary>
        /// Returns at once; completion is signalled later through Defined on the UI thread.
        /// </summary>
        public void Define()
        {
            gridRequirements.DataSource = null;
            gridRequirements.RefreshDataSource();
            gridRequirements.Visible = false;
            pictureEdit.Visible = true;
            // IsBackground is left false, so this thread keeps the process alive until the check
            // ends.
            new System.Threading.Thread(Thread).Start();
        }

        #region Private Methods

        /// <summary>
        /// Runs on the worker thread and touches no controls directly. All UI work goes through
        /// Invoke, which blocks this thread until the delegate, including any reboot prompt, has
        /// returned.
        /// </summary>
        private void Thread()
        {
            System.Threading.Thread.Sleep(1000);
            if (Soft != null)
            {
                lock (Soft)
                {
                    //Сначала очищаем требования
                    _requirements.Clear();
                    //Потом формируем список тербований для всех продуктов(к продуктам)
                    var breakProcess = false;
                    foreach (var product in Soft)
                    {
                        if (breakProcess)
                            break;
                        // Requirements already listed are skipped through List.Contains, which
                        // uses ProductRequirement's Equals, so a requirement shared by two
                        // products is defined and shown once.
                        foreach (var requirement in product.GetRequirements())
                        {
                            if(_requirements.Contains(requirement))continue;
                            requirement.NoAddSoftware = Program.NoAddSoftware;
                            requirement.Define();
                            _requirements.Add(requirement);
                            // A requirement with BreakProccess set is still added, then stops both
                            // loops, so no later requirement of this or any later product is
                            // evaluated.
                            if(requirement.BreakProccess)
                            {
                                breakProcess = true;
                                break;
                            }
                        }
                    }
                }
            }
            //Сортируем: сначала отсутствующие, затем требования с предупреждениями
            _requirements.Sort((r2, r1) =>
                               (!r1.IsAvailable ? 2 : 0) + (r1.IsWarning ? 1 : 0) -
                               ((!r2.IsAvailable ? 2 : 0) + (r2.IsWarning ? 1 : 0)));
            // The sort above scores each requirement as (missing ? 2 : 0) + (warning ? 1 : 0),
            // highest first, because the lambda subtracts the first argument's score from the
            // second's. Example: missing (2) as r2 against warning-only (1) as r1 gives 1 - 2 =
            // -1, so the missing one comes first. List.Sort is unstable, so equal scores may
            // change order.
            var list = new List<GridItem>();
            foreach (var req in _requirements)
            {
                // Reboot need is collected from every requirement, including available ones that
                // produce no row.
                if (req.NeedReboot)
                    NeedReboot = true;
                if (req.IsAvailable && !req.IsWarning)
                    continue;

                // WarningText replaces Name when a reboot is needed or a non-empty warning exists;
                // for a reboot case the shown text is WarningText even when it is empty.
                string text = req.NeedReboot || (req.IsWarning && !string.IsNullOrEmpty(req.WarningText)) ? req.WarningText : req.Name;
                // Status code "0" marks a missing requirement and "2" an available one with a
                // warning; repositoryItemImage and gridView_CustomDrawCell both read these
                // strings.
                list.Add(new GridItem(text, (!req.IsAvailable ? 0 : (req.IsWarning ? 2 : 1)).ToString()));
                if (string.IsNullOrEmpty(req.ExternalLink))
                    continue;
                // The link gets its own row directly after its requirement, coded "8"; the cell
                // handlers rely on that adjacency and code.
                list.Add(new GridItem(req.ExternalLink, "8"));
            }
            try
            {
                // Invoke throws InvalidOperationException if the control was disposed meanwhile;
                // the filter below swallows it only in that case.
                this.Invoke(new System.Windows.Forms.MethodInvoker(delegate
                {
                    gridRequirements.Visible = true;
                    gridRequirements.DataSource = list;
                    pictureEdit.Visible = false;
                    OnDefined();
                    if(NeedReboot)
                    {
                        // The time is stored before the prompt, so it is saved whether or not the
                        // user accepts.
                        SaveRebootTime();
                        if(RebootMessageBox.Show() == DialogResult.Yes)
                        {
                            // The process first enables the shutdown privilege. It then requests a
                            // restart of the local machine after 10 seconds, without forcing
                            // applications closed, and the installer exits.
                            Reboot();
                            InitiateSystemShutdownEx(null, null, 10, false, true, 0x80040002);
                            Application.Exit();
                        }
                    }
                }));
            }
            catch (InvalidOperationException) when (IsDisposed)
            {
                // Окно закрыли во время проверки
                return;
            }
            // Reached only after Invoke has completed; in test-system mode the installer service's
            // executed command is reset to None.
            if (Program.TestSystem)
                InstallerService.Instance.ExecutedCommand = InstallerServiceCommand.None;
        }

        private void OnDefined()
        {
            if (Defined != null)
                Defined();
        }

        /// <summary>
        /// Writes DateTime.Now.ToBinary(), a long, into a named subkey of HKCU\Software, creating
        /// that subkey when absent. A missing key ends the method quietly, and any exception is
        /// logged, so a failure never stops the reboot prompt.
        /// </summary>
        private void SaveRebootTime()
        {
            try
            {
                RegistryKey rootKey = Registry.CurrentUser.OpenSubKey("Software", true);
                if (rootKey == null) return;
                RegistryKey key = DotNet4Replacement.Linq.Contains(rootKey.GetSubKeyNames(), "286")
                                      ? rootKey.OpenSubKey("286", true)
                                      : rootKey.CreateSubKey("286");
                if (key == null) return;
                key.SetValue("2005872332", DateTime.Now.ToBinary());
                key.Close();
            }
            catch (Exception ex)
            {
                Logger.Write("SaveRebootTime\n" + ex, Logger.MessageStatus.Error);
            }
        }

        /// <summary>
        /// Requests a shutdown of the machine named by lpMachineName, where null means the local
        /// one; the call needs SeShutdownPrivilege enabled, which Reboot arranges beforehand.
        /// </summary>
        [DllImport("advapi32.dll", EntryPoint = "InitiateSystemShutdownEx")]
        private static extern int InitiateSystemShutdownEx(string lpMachineName, string lpMessage,
                                                          int dwTimeout, bool bForceAppsClosed, bool bRebootAfterShutdown, uint dwReason);

        /// <summary>
        /// A privilege count followed by one LUID and its attribute flags, packed without padding
        /// for AdjustTokenPrivileges.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        internal struct TokPriv1Luid
        {
            public int Count;
            public long Luid;
            public int Attr;
        }

        [DllImport("advapi32.dll", EntryPoint = "AdjustTokenPrivileges", ExactSpelling = true, SetLastError = true)]
        internal static extern bool AdjustTokenPrivileges(
            IntPtr htok,
            bool disall,
            ref TokPriv1Luid newst,
            int len,
            IntPtr prev,
            IntPtr relen);

        [DllImport("kernel32.dll", EntryPoint = "GetCurrentProcess", ExactSpelling = true)]
        internal static extern IntPtr GetCurrentProcess();

        [DllImport("advapi32.dll", EntryPoint = "OpenProcessToken", ExactSpelling = true, SetLastError = true)]
        internal static extern bool OpenProcessToken(IntPtr h, int acc, ref IntPtr phtok);

        [DllImport("advapi32.dll", EntryPoint = "LookupPrivilegeValue", SetLastError = true)]
        internal static extern bool LookupPrivilegeValue(string host, string name, ref long pluid);

        /// <summary>
        /// Opens the process token with TOKEN_ADJUST_PRIVILEGES | TOKEN_QUERY (0x28), looks up the
        /// LUID of SeShutdownPrivilege and enables it with attribute 0x2 (SE_PRIVILEGE_ENABLED). If
        /// the token cannot be opened, it returns without enabling anything.
        /// </summary>
        private void Reboot()
        {
            try
            {
                IntPtr hToken = IntPtr.Zero;
                if (!OpenProcessToken(GetCurrentProcess(), 0x00000028, ref hToken)) return;

                TokPriv1Luid tkp;
                tkp.Count = 1;
                tkp.Attr = 0x00000002;
                tkp.Luid = 0;
                LookupPrivilegeValue(null, "SeShutdownPrivilege", ref tkp.Luid);

                AdjustTokenPrivileges(hToken, false, ref tkp, 0, IntPtr.Zero, IntPtr.Zero);
            }
            catch (Exception ex)
            {
                Logger.Write("RequirementsControl_Disposed\n" + ex, Logger.MessageStatus.Error);
            }
        }
        #endregion

        /// <summary>
        /// In the Text column, link rows (code "8") get the single-click hyperlink editor and every
        /// other row gets the memo editor, whose multi-line text works with RowAutoHeight.
        /// </summary>
        private void gridView_CustomRowCellEdit(object sender, CustomRowCellEditEventArgs e)
        {
            if(e.Column.FieldName != "Text")return;
            if((sender as GridView).GetRowCellValue(e.RowHandle, (sender as GridView).Columns["Image"]).ToString() == "8")
                e.RepositoryItem = hyberlinkEdit;
            else
                e.RepositoryItem = memoEdit;
        }

        /// <summary>
        /// A left click on a link row's text passes the cell value to Process.Start, so the shell
        /// opens it with its default handler; failures are logged instead of thrown.
        /// </summary>
        private void gridView_RowCellClick(object sender, RowCellClickEventArgs e)
        {
            try
            {
                if (e.Column.FieldName == "Text")
                    if ((sender as GridView).GetRowCellValue(e.RowHandle, (sender as GridView).Columns["Image"]).ToString() == "8" && e.Button == MouseButtons.Left)
                        Process.Start(e.CellValue.ToString());
            }
            catch (Exception ex)
            {
                Logger.Write("gridView_RowCellClick\n" + ex, Logger.MessageStatus.Error);
            }
        }

        /// <summary>
        /// When the next row is a link row, draws this row's icon centred over both rows' heights
        /// instead of the default rendering. index is the next row's data index; an invalid handle
        /// gives -1 + 1 = 0 and exits. The cell's code is parsed as the index into images. Example:
        /// cell height 20, link row height 16 and a 16-pixel icon give y = (20 + 16) / 2 - 8 = 10,
        /// ten pixels below the cell top.
        /// </summary>
        private void gridView_CustomDrawCell(object sender, RowCellCustomDrawEventArgs e)
        {
            try
            {
                if(e.Column.FieldName != "Image")return;
                var index =((GridView)sender).GetDataSourceRowIndex(e.RowHandle) + 1;
                var data = gridRequirements.DataSource as List<GridItem>;
                if(data == null)return;
                if (index >= data.Count) return;
                if(index <= 0)return;
                if(data[index].Image != "8")return;
                var rowHandle = ((GridView)sender).GetRowHandle(index);
                var visibleIndex = ((GridView)sender).GetVisibleIndex(rowHandle);
                var view = ((GridView)sender).GetViewInfo() as GridViewInfo;
                if (view == null) return;
                var row = view.RowsInfo[visibleIndex];
                int imageIndex;
                if(!int.TryParse(e.CellValue as string, out imageIndex))return;
                var image = images.Images[imageIndex];
                float y = (e.Bounds.Height + row.Bounds.Height) / 2f - image.Height / 2f;
                e.Graphics.DrawImage(image, new Point(e.Bounds.Location.X, e.Bounds.Y + (int) y));
                e.Handled = true;
            }
            catch(Exception ex)
            {
                Logger.Write("gridView_CustomDrawCell\n" + ex, Logger.MessageStatus.Error);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RequirementsControl));
            this.images = new DevExpress.Utils.ImageCollection(this.components);
            this.pictureEdit = new DevExpress.XtraEditors.PictureEdit();
            this.gridRequirements = new DevExpress.XtraGrid.GridControl();
            this.gridView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridColumn0 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repositoryItemImage = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
            this.gridColumn = new DevExpress.XtraGrid.Columns.GridColumn();
            this.memoEdit = new DevExpress.XtraEditors.Repository.RepositoryItemMemoEdit();
            this.hyberlinkEdit = new DevExpress.XtraEditors.Repository.RepositoryItemHyperLinkEdit();
            ((System.ComponentModel.ISupportInitialize)(this.images)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridRequirements)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemImage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.memoEdit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.hyberlinkEdit)).BeginInit();
            this.SuspendLayout();
            // 
            // images
            // 
            this.images.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("images.ImageStream")));
            this.images.Images.SetKeyName(0, "bullet_menu.png");
            this.images.Images.SetKeyName(1, "error.png");
            this.images.Images.SetKeyName(2, "warning.png");
            // 
            // pictureEdit
            // 
            this.pictureEdit.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.pictureEdit.EditValue = global::InstHost.Properties.Resources.LongLogo;
            this.pictureEdit.Location = new System.Drawing.Point(143, 30);
            this.pictureEdit.Name = "pictureEdit";
            this.pictureEdit.Properties.AllowFocused = false;
            this.pictureEdit.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.pictureEdit.Properties.ShowMenu = false;
            this.pictureEdit.Size = new System.Drawing.Size(206, 100);
            this.pictureEdit.TabIndex = 3;
            // 
            // gridRequirements
            // 
            this.gridRequirements.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridRequirements.Location = new System.Drawing.Point(0, 0);
            this.gridRequirements.MainView = this.gridView;
            this.gridRequirements.Name = "gridRequirements";
            this.gridRequirements.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemImage,
            this.hyberlinkEdit,
            this.memoEdit});
            this.gridRequirements.Size = new System.Drawing.Size(493, 220);
            this.gridRequirements.TabIndex = 4;
            this.gridRequirements.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView});
            this.gridRequirements.Visible = false;
            // 
            // gridView
            // 
            this.gridView.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.gridView.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gridColumn0,
            this.gridColumn});
            this.gridView.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.None;
            this.gridView.GridControl = this.gridRequirements;
            this.gridView.Images = this.images;
            this.gridView.Name = "gridView";
            this.gridView.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.gridView.OptionsSelection.EnableAppearanceFocusedRow = false;
            this.gridView.OptionsView.AllowHtmlDrawHeaders = true;
            this.gridView.OptionsView.RowAutoHeight = true;
            this.gridView.OptionsView.ShowColumnHeaders = false;
            this.gridView.OptionsView.ShowDetailButtons = false;
            this.gridView.OptionsView.ShowGroupExpandCollapseButtons = false;
            this.gridView.OptionsView.ShowGroupPanel = false;
            this.gridView.OptionsView.ShowHorzLines = false;
            this.gridView.OptionsView.ShowIndicator = false;
            this.gridView.OptionsView.ShowPreviewLines = false;
            this.gridView.OptionsView.ShowVertLines = false;
            this.gridView.ShowButtonMode = DevExpress.XtraGrid.Views.Base.ShowButtonModeEnum.Default;
            this.gridView.RowCellClick += new DevExpress.XtraGrid.Views.Grid.RowCellClickEventHandler(this.gridView_RowCellClick);
            this.gridView.CustomDrawCell += new DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventHandler(this.gridView_CustomDrawCell);
            this.gridView.CustomRowCellEdit += new DevExpress.XtraGrid.Views.Grid.CustomRowCellEditEventHandler(this.gridView_CustomRowCellEdit);
            // 
            // gridColumn0
            // 
            this.gridColumn0.AppearanceCell.Options.UseTextOptions = true;
            this.gridColumn0.AppearanceCell.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
            this.gridColumn0.ColumnEdit = this.repositoryItemImage;
            this.gridColumn0.FieldName = "Image";
            this.gridColumn0.MaxWidth = 24;
            this.gridColumn0.MinWidth = 24;
            this.gridColumn0.Name = "gridColumn0";
            this.gridColumn0.OptionsColumn.AllowEdit = false;
            this.gridColumn0.OptionsColumn.AllowFocus = false;
            this.gridColumn0.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.False;
            this.gridColumn0.OptionsColumn.AllowIncrementalSearch = false;
            this.gridColumn0.OptionsColumn.AllowMerge = DevExpress.Utils.DefaultBoolean.False;
            this.gridColumn0.OptionsColumn.AllowMove = false;
            this.gridColumn0.OptionsColumn.AllowShowHide = false;
            this.gridColumn0.OptionsColumn.ReadOnly = true;
            this.gridColumn0.OptionsColumn.ShowCaption = false;
            this.gridColumn0.OptionsColumn.ShowInCustomizationForm = false;
            this.gridColumn0.OptionsColumn.ShowInExpressionEditor = false;
            this.gridColumn0.Visible = true;
            this.gridColumn0.VisibleIndex = 0;
            this.gridColumn0.Width = 24;
            // 
            // repositoryItemImage
            // 
            this.repositoryItemImage.AllowFocused = false;
            this.repositoryItemImage.AutoHeight = false;
            this.repositoryItemImage.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repositoryItemImage.Items.AddRange(new DevExpress.XtraEditors.Controls.ImageComboBoxItem[] {
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("", "8", -1),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("", "2", 0),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("", "0", 1),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("", "1", 2)});
            this.repositoryItemImage.Name = "repositoryItemImage";
            this.repositoryItemImage.SmallImages = this.images;
            // 
            // gridColumn
            // 
            this.gridColumn.Caption = "text";
            this.gridColumn.ColumnEdit = this.memoEdit;
            this.gridColumn.FieldName = "Text";
            this.gridColumn.Name = "gridColumn";
            this.gridColumn.OptionsColumn.AllowEdit = false;
            this.gridColumn.OptionsColumn.AllowFocus = false;
            this.gridColumn.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.False;
            this.gridColumn.OptionsColumn.AllowIncrementalSearch = false;
            this.gridColumn.OptionsColumn.AllowMerge = DevExpress.Utils.DefaultBoolean.False;
            this.gridColumn.OptionsColumn.AllowMove = false;
            this.gridColumn.OptionsColumn.AllowShowHide = false;
            this.gridColumn.OptionsColumn.AllowSize = false;
            this.gridColumn.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
            this.gridColumn.OptionsColumn.ReadOnly = true;
            this.gridColumn.OptionsColumn.ShowCaption = false;
            this.gridColumn.UnboundType = DevExpress.Data.UnboundColumnType.String;
            this.gridColumn.Visible = true;
            this.gridColumn.VisibleIndex = 1;
            // 
            // memoEdit
            // 
            this.memoEdit.Name = "memoEdit";
            // 
            // hyberlinkEdit
            // 
            this.hyberlinkEdit.Name = "hyberlinkEdit";
            this.hyberlinkEdit.SingleClick = true;
            this.hyberlinkEdit.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.Standard;
            // 
            // RequirementsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pictureEdit);
            this.Controls.Add(this.gridRequirements);
            this.Name = "RequirementsControl";
            this.Size = new System.Drawing.Size(493, 220);
            ((System.ComponentModel.ISupportInitialize)(this.images)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridRequirements)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemImage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.memoEdit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.hyberlinkEdit)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.Utils.ImageCollection images;

        #region Grid View

        private DevExpress.XtraGrid.GridControl gridRequirements;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn0;
        private DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox repositoryItemImage;
        private DevExpress.XtraEditors.PictureEdit pictureEdit;
        private DevExpress.XtraEditors.Repository.RepositoryItemHyperLinkEdit hyberlinkEdit;
        private DevExpress.XtraEditors.Repository.RepositoryItemMemoEdit memoEdit;

        #endregion

        /// <summary>
        /// One grid row; the property names must match the column FieldName values "Text" and
        /// "Image", and Image holds a status code string rather than a picture.
        /// </summary>
        public class GridItem
        {
            public GridItem(string text, string image)
            {
                Text = text;
                Image = image;
            }

            public string Text{ get; set; }
            public string Image{get; set;}
        }
    }
}
