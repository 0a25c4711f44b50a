using System.Collections.Generic;
using System.Text;
using DevExpress.XtraEditors;
using InstInterface;

namespace InstHost
{
    /// <summary>
    /// Последняя страница мастера: итог установки по спискам продуктов.
    /// </summary>
    public class FinalReportControl : XtraUserControl
    {
        private List<IProductInstallInstruction> _productsLoaded;
        private List<IProductInstallInstruction> _productsSelected;
        private List<IProductInstallInstruction> _productsInstalled;
        private List<IProductInstallInstruction> _productsUpdated;
        private List<IProductInstallInstruction> _productsRemoved;
        private LabelControl reportLabel;

        public FinalReportControl()
        {
            InitializeComponent();
        }

        public List<IProductInstallInstruction> ProductsLoaded
        {
            get { return _productsLoaded; }
            set { _productsLoaded = value; }
        }

        public List<IProductInstallInstruction> ProductsSelected
        {
            get { return _productsSelected; }
            set { _productsSelected = value; }
        }

        public List<IProductInstallInstruction> ProductsInstalled
        {
            get { return _productsInstalled; }
            set { _productsInstalled = value; }
        }

        public List<IProductInstallInstruction> ProductsUpdated
        {
            get { return _productsUpdated; }
            set { _productsUpdated = value; }
        }

        public List<IProductInstallInstruction> ProductsRemoved
        {
            get { return _productsRemoved; }
            set { _productsRemoved = value; }
        }

        /// <summary>
        /// Выводит продукты каждого списка под его заголовком.
        /// </summary>
        public void RefreshResult()
        {
            StringBuilder report = new StringBuilder();
            AppendList(report, "Загружено:", ProductsLoaded);
            AppendList(report, "Выбрано:", ProductsSelected);
            AppendList(report, "Установлено:", ProductsInstalled);
            AppendList(report, "Обновлено:", ProductsUpdated);
            AppendList(report, "Удалено:", ProductsRemoved);
            reportLabel.Text = report.Length > 0 ? report.ToString() : "Изменений нет.";
        }

        private static void AppendList(StringBuilder report, string heading, List<IProductInstallInstruction> products)
        {
            if (products == null)
                return;
            List<IProductInstallInstruction> named = products.FindAll(p => p != null && p.ProductDescription != null);
            if (named.Count == 0)
                return;
            report.AppendLine(heading);
            foreach (IProductInstallInstruction product in named)
                report.AppendLine("    " + product.ProductDescription.Name);
            report.AppendLine();
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.reportLabel = new DevExpress.XtraEditors.LabelControl();
            this.SuspendLayout();
            // 
            // reportLabel
            // 
            this.reportLabel.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.reportLabel.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
            this.reportLabel.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.reportLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.reportLabel.Name = "reportLabel";
            this.reportLabel.Size = new System.Drawing.Size(514, 13);
            this.reportLabel.TabIndex = 0;
            // 
            // FinalReportControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.Controls.Add(this.reportLabel);
            this.Name = "FinalReportControl";
            this.Size = new System.Drawing.Size(514, 240);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
