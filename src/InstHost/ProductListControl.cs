/*
 * A DevExpress user control that lists the choices for one loaded product instruction: keep the
 * current install, move to one of the other products, or uninstall. RefreshList rebuilds the list
 * box and the parallel _currentProductDescriptions list from ProductLoaded, OtherProducts and
 * AppSettings.Instance.Uninstall, then selects the first row. Selecting a row writes a status and
 * UpdatedProduct back onto ProductLoaded, puts it into ProductsSelected and raises
 * ProductSelectChanged. ProductLoaded and OtherProducts must be set before RefreshList runs. An
 * InstallerService.OnCommand subscription lets the ChooseAllProducts command select the first row.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using InstInterface;
using SupportLib.Services;

namespace InstHost
{
    public class ProductListControl : XtraUserControl
    {
        #region Fields

        /// <summary>
        /// Kept in step with the list box items, so row i maps to entry i; a null entry marks a
        /// "Not changing" or "Uninstall of" row rather than a product.
        /// </summary>
        readonly List<ProductDescription> _currentProductDescriptions;
        /// <summary>
        /// Holds at most one entry, because it is cleared and refilled with ProductLoaded on every
        /// selection.
        /// </summary>
        readonly List<IProductInstallInstruction> _productsSelected;
        List<IProductInstallInstruction> _productsUpdated;
        private IProductInstallInstruction _productLoaded;
        /// <summary>
        /// RefreshList iterates this without a null check whenever uninstall mode is off and the
        /// status is not None.
        /// </summary>
        List<ProductDescription> otherProducts;
        /// <summary>
        /// Raised through NotifyProductSelectChanged after a selection and at the end of every
        /// RefreshList.
        /// </summary>
        public DotNet4Replacement.Action ProductSelectChanged;
        /// <summary>
        /// The 7-point font and gray color draw the second line of two-line rows in DrawItem.
        /// </summary>
        readonly Font _selectedVersionFont;
        readonly Color _linkColor;
        /// <summary>
        /// Built in the constructor as the skin's selection color at alpha 96 (about 38% opacity).
        /// </summary>
        readonly SolidBrush _highlightColor;
        private IContainer components;
        ListBoxControl productListBoxControl;
        LabelControl uninstallLabel;

        #endregion

        #region Accessors

        public IProductInstallInstruction ProductLoaded
        {
            get { return _productLoaded; }
            set { _productLoaded = value; }
        }

        public List<IProductInstallInstruction> ProductsSelected { get { return _productsSelected; } }

        public List<IProductInstallInstruction> ProductsUpdated
        {
            get { return _productsUpdated; }
            set { _productsUpdated = value; }
        }

        public List<ProductDescription> OtherProducts
        {
            get { return otherProducts; }
            set { otherProducts = value; }
        }

        /// <summary>
        /// True only when the list has one or two rows and the first non-null entry is old-style;
        /// with rows [null, P] the result is P.OldInstallStyle, and with three or more rows it is
        /// always false.
        /// </summary>
        public bool OnlyOldInstallerStyleUpdate
        {
            get
            {
                var returnValue = false;

                if (_currentProductDescriptions.Count == 1 || _currentProductDescriptions.Count == 2)
                {
                    foreach (var product in _currentProductDescriptions)
                    {
                        if (product == null)
                            continue;
                        returnValue = product.OldInstallStyle;
                        break;
                    }
                }
                return returnValue;
            }
        }

        /// <summary>
        /// Returns the version of the first non-null entry cast to string, or an empty string when
        /// the list has no such entry or more than two rows.
        /// </summary>
        public string OldInstallerStyleUpdateVersion
        {
            get
            {
                var version = string.Empty;

                if (_currentProductDescriptions.Count == 1 || _currentProductDescriptions.Count == 2)
                {
                    foreach (var product in _currentProductDescriptions)
                    {
                        if (product == null)
                            continue;
                        version = (string) product.Version;
                        break;
                    }
                }

                return version;
            }
        }

        /// <summary>
        /// The break after the first non-null entry means only that entry is tested; a later
        /// old-style entry is never returned.
        /// </summary>
        public ProductDescription OldInstallerProduct
        {
            get
            {
                ProductDescription returnValue = null;

                if (_currentProductDescriptions.Count == 1 || _currentProductDescriptions.Count == 2)
                {
                    foreach (var product in _currentProductDescriptions)
                    {
                        if (product == null)
                            continue;
                        if (product.OldInstallStyle)
                            returnValue = product;
                        break;
                    }
                }
                return returnValue;
            }
        }

        #endregion

        #region Constructors

        public ProductListControl()
        {
            _currentProductDescriptions = new List<ProductDescription>();

            _productsSelected = new List<IProductInstallInstruction>();

            _selectedVersionFont = new Font("Microsoft Sans Serif", 7, FontStyle.Regular, GraphicsUnit.Point);
            _linkColor = Color.Gray;

            InitializeComponent();

            // InstallerService.OnCommand is a static event, so the Disposed handler removes the
            // subscription to stop it from reaching a disposed control.
            InstallerService.OnCommand += InstallerService_OnCommand;
            Disposed += (sender, e) => InstallerService.OnCommand -= InstallerService_OnCommand;

            var skin = DevExpress.Skins.CommonSkins.GetSkin(productListBoxControl.LookAndFeel);
            var skinColor = skin[DevExpress.Skins.CommonSkins.SkinSelection];
            var selectionColor = skinColor.Color.BackColor;
            _highlightColor = new SolidBrush(Color.FromArgb(96, selectionColor.R, selectionColor.G, selectionColor.B));
        }

        /// <summary>
        /// Invoke marshals the selection onto the UI thread, and setting index 0 fires
        /// SelectedIndexChanged as if the user picked the first row; the executed command is then
        /// reset to None, and any exception is logged instead of thrown.
        /// </summary>
        void InstallerService_OnCommand(object sender, ServiceCommandArgs e)
        {
            if (e.Command == InstallerServiceCommand.ChooseAllProducts)
                try
                {
                    Invoke(new MethodInvoker(
                        () =>
                            productListBoxControl.SelectedIndex = 0
                        ));
                    InstallerService.Instance.ExecutedCommand = InstallerServiceCommand.None;
                }
                catch (Exception err)
                {
                    Logger.WriteE(string.Format("Command execution error.\r\n{0}", err));
                }
        }

        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        void InitializeComponent()
        {
            productListBoxControl = new DevExpress.XtraEditors.ListBoxControl();
            uninstallLabel = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)productListBoxControl).BeginInit();
            SuspendLayout();
            // 
            // productListBoxControl
            // 
            productListBoxControl.Appearance.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            productListBoxControl.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(50)))), ((int)(((byte)(50)))));
            productListBoxControl.Appearance.Options.UseFont = true;
            productListBoxControl.Appearance.Options.UseForeColor = true;
            productListBoxControl.Dock = System.Windows.Forms.DockStyle.Fill;
            productListBoxControl.ItemHeight = 28;
            productListBoxControl.Location = new Point(0, 0);
            productListBoxControl.Name = "productListBoxControl";
            productListBoxControl.Size = new Size(492, 264);
            productListBoxControl.TabIndex = 2;
            productListBoxControl.SelectedIndexChanged += new System.EventHandler(productListBoxControl_SelectedIndexChanged);
            productListBoxControl.DrawItem += new DevExpress.XtraEditors.ListBoxDrawItemEventHandler(productListBoxControl_DrawItem);
            // 
            // uninstallLabel
            // 
            uninstallLabel.Location = new Point(3, 3);
            uninstallLabel.Name = "uninstallLabel";
            uninstallLabel.Size = new Size(63, 13);
            uninstallLabel.TabIndex = 3;
            uninstallLabel.Text = "uninstallLabel";
            uninstallLabel.Visible = false;
            // 
            // ProductListControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(uninstallLabel);
            this.Controls.Add(productListBoxControl);
            this.Name = "ProductListControl";
            this.Size = new System.Drawing.Size(492, 264);
            ((System.ComponentModel.ISupportInitialize)productListBoxControl).EndInit();
            ResumeLayout(false);
            PerformLayout();

        }

        #endregion

        /// <summary>
        /// Turns the selected row into a choice on ProductLoaded: a product row gives UpdateFound
        /// with that product, and a null row gives Uninstall in uninstall mode or SelectedNone
        /// otherwise. Errors, including a null ProductLoaded, are logged as FatalError.
        /// </summary>
        void productListBoxControl_SelectedIndexChanged(
            object sender,
            EventArgs e)
        {
            ProductDescription productDescription;
            try
            {
                // RefreshList sets the index to -1 on purpose, so that value is ignored here.
                if (productListBoxControl.SelectedIndex == -1)
                {
                    return;
                }
                ProductsSelected.Clear();
                productDescription = _currentProductDescriptions[productListBoxControl.SelectedIndex];

                if (productDescription != null)
                {
                    ProductLoaded.Status = ProductInstructionStatusEnum.UpdateFound;

                    ProductLoaded.UpdatedProduct = productDescription;
                }
                else
                {
                    ProductLoaded.Status = AppSettings.Instance.Uninstall
                                               ? ProductInstructionStatusEnum.Uninstall
                                               : ProductInstructionStatusEnum.SelectedNone;

                    ProductLoaded.UpdatedProduct = null;
                }

                ProductsSelected.Add(ProductLoaded);
                NotifyProductSelectChanged();
            }

            catch (Exception err)
            {
                Logger.Write("Productlistcontrol: " + err, Logger.MessageStatus.FatalError);
            }
        }

        /// <summary>
        /// The selection handler is detached while rows are rebuilt, so clearing and adding items
        /// cannot write partial choices onto ProductLoaded.
        /// </summary>
        public void RefreshList()
        {
            try
            {
                productListBoxControl.SelectedIndexChanged -= new EventHandler(productListBoxControl_SelectedIndexChanged);
                productListBoxControl.Items.Clear();
                _currentProductDescriptions.Clear();

                if ( ! AppSettings.Instance.Uninstall )
                {
                    if (ProductLoaded.Status != ProductInstructionStatusEnum.None)
                    {
                        // For OnlyUpdateOldVersion products the "Not changing" row appears only
                        // when there are no other products; otherwise it always comes first.
                        if (ProductLoaded.OnlyUpdateOldVersion)
                        {
                            if (OtherProducts.Count == 0)
                            {
                                productListBoxControl.Items.Add(
                                    string.Format("Not changing {0}",
                                                  ProductLoaded.ProductDescription));
                                _currentProductDescriptions.Add(null);
                            }
                        }
                        else
                        {
                            productListBoxControl.Items.Add(
                                string.Format("Not changing {0}",
                                              ProductLoaded.ProductDescription));
                            _currentProductDescriptions.Add(null);
                        }
                        // Each product row carries "\n" and the install directory, which DrawItem
                        // draws as a second line; the version shown is ProductLoaded's version,
                        // not the listed product's.
                        foreach (ProductDescription productDescription in OtherProducts)
                        {
                            // The entry and the item are each appended once per product, so
                            // indices stay aligned with the "Not changing" row, if any, at index
                            // 0.
                            _currentProductDescriptions.Add(productDescription);
                            productListBoxControl.Items.Add(
                                string.Format("{0} Version : {1} \n{2}",
                                              productDescription,
                                              ProductLoaded.ProductDescription.Version,
                                              productDescription.InstallDir));
                        }
                    }
                    else
                    {
                        // With status None and uninstall mode off, the list is hidden and only the
                        // label is shown, and no rows are added.
                        uninstallLabel.Text = string.Format("Select below to uninstall {0}",
                                                            ProductLoaded.ProductDescription);
                        productListBoxControl.Visible = false;
                        uninstallLabel.Visible = true;
                    }
                }
                else
                {
                    if (ProductLoaded.Status != ProductInstructionStatusEnum.None)
                    {
                        productListBoxControl.Items.Add(
                            string.Format("Uninstall of {0}",
                                          ProductLoaded.ProductDescription));
                        // The status is set here as well as by the selection handler, which sees
                        // the null entry and sets Uninstall again.
                        ProductLoaded.Status = ProductInstructionStatusEnum.Uninstall;
                        _currentProductDescriptions.Add(null);
                    }
                }

                // Index -1 is set while the handler is detached, so the change to 0 after
                // reattaching is always a real change that fires the handler, even if 0 was
                // already selected.
                productListBoxControl.SelectedIndex = -1;
                productListBoxControl.SelectedIndexChanged += new EventHandler(productListBoxControl_SelectedIndexChanged);
                productListBoxControl.SelectedIndex = 0;

                productListBoxControl.Invalidate();
                // Notifies again so subscribers hear about the refresh even when there is no row
                // and the handler did not run.
                NotifyProductSelectChanged();

                // On a test system the pending service command is cleared once the list is
                // rebuilt.
                if (Program.TestSystem) InstallerService.Instance.ExecutedCommand = InstallerServiceCommand.None;
            }
            catch (Exception err)
            {
                Logger.Write("ProductlIstControl " + err, Logger.MessageStatus.FatalError);
            }
        }

        /// <summary>
        /// Only rows containing "\n" are custom-drawn; other rows fall back to default drawing with
        /// Handled set to false.
        /// </summary>
        void productListBoxControl_DrawItem(
            object sender,
            ListBoxDrawItemEventArgs e)
        {
            string drawString, itemToAppend;
            Pen drawPen;
            SizeF descriptionSize;

            var description = e.Item.ToString();
            if (!description.Contains("\n"))
            {
                e.Handled = false;
                return;
            }

            try
            {
                var g = e.Graphics;

                // A selected row gets the appearance back brush and, when the list has focus, a
                // dotted 1-pixel DimGray rectangle inset by one pixel on the right and bottom.
                if (productListBoxControl.SelectedItem == e.Item)
                {
                    g.FillRectangle(e.Appearance.GetBackBrush(e.Cache), e.Bounds);

                    if (productListBoxControl.Focused)
                    {
                        drawPen = new Pen(Color.DimGray, 1f);
                        drawPen.DashPattern = new float[] {1f, 1f};

                        g.DrawRectangle(
                            drawPen,
                            e.Bounds.X,
                            e.Bounds.Y,
                            e.Bounds.Width - 1,
                            e.Bounds.Height - 1);
                    }
                }

                // For "Name Version : 2.1 \nDir", part 0 "Name Version : 2.1 " is drawn in the
                // list font at the top, and part 1 "Dir" in the small gray font, offset down by
                // the measured height of part 0.
                var descSplit = description.Split(new[] {"\n"}, StringSplitOptions.None);
                drawString = descSplit[0];
                itemToAppend = descSplit[1];

                // When the install directory is empty, nothing is drawn but Handled is still true,
                // so the row shows only its background.
                if (!string.IsNullOrEmpty(itemToAppend))
                {
                    descriptionSize = g.MeasureString(drawString, productListBoxControl.Appearance.Font);

                    g.DrawString(
                        drawString,
                        productListBoxControl.Appearance.Font,
                        new SolidBrush(productListBoxControl.Appearance.ForeColor),
                        e.Bounds.X,
                        e.Bounds.Y);

                    g.DrawString(
                        itemToAppend,
                        _selectedVersionFont,
                        new SolidBrush(_linkColor),
                        e.Bounds.X,
                        e.Bounds.Y + descriptionSize.Height);
                }

                e.Handled = true;
            }
            catch (Exception )
            {
                // Any drawing exception returns the row to default drawing.
                e.Handled = false;
            }
        }

        void NotifyProductSelectChanged()
        {
            if (ProductSelectChanged != null)
            {
                ProductSelectChanged();
            }
        }
    }
}
