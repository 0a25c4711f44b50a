using System;
using DevExpress.XtraEditors;

namespace InstHost
{
    /// <summary>
    /// Страница удаления: что удалять вместе с программой.
    /// </summary>
    public class UninstalDetailsControl : XtraUserControl
    {
        private bool _programFiles = true;
        private bool _showHeader = true;
        private bool _isWarning;
        private LabelControl headerLabel;
        private LabelControl warningLabel;
        private CheckEdit appDataCheckEdit;

        public event EventHandler AppDataChanged;

        public UninstalDetailsControl()
        {
            InitializeComponent();
        }

        public bool ShowHeader
        {
            get { return _showHeader; }
            set { _showHeader = headerLabel.Visible = value; }
        }

        public bool IsWarning
        {
            get { return _isWarning; }
            set
            {
                _isWarning = value;
                warningLabel.Appearance.ForeColor = value ? System.Drawing.Color.Maroon : System.Drawing.Color.FromArgb(32, 32, 32);
            }
        }

        public string WarningMessage
        {
            get { return warningLabel.Text; }
            set
            {
                warningLabel.Text = value;
                warningLabel.Visible = !string.IsNullOrEmpty(value);
            }
        }

        /// <summary>
        /// Удалить данные пользователя.
        /// </summary>
        public bool AppData
        {
            get { return appDataCheckEdit.Checked; }
            set { appDataCheckEdit.Checked = value; }
        }

        /// <summary>
        /// Удалить файлы программы.
        /// </summary>
        public bool ProgramFiles
        {
            get { return _programFiles; }
            set { _programFiles = value; }
        }

        private void appDataCheckEdit_CheckedChanged(object sender, EventArgs e)
        {
            if (AppDataChanged != null)
                AppDataChanged(this, EventArgs.Empty);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.headerLabel = new DevExpress.XtraEditors.LabelControl();
            this.warningLabel = new DevExpress.XtraEditors.LabelControl();
            this.appDataCheckEdit = new DevExpress.XtraEditors.CheckEdit();
            ((System.ComponentModel.ISupportInitialize)(this.appDataCheckEdit.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // headerLabel
            // 
            this.headerLabel.Appearance.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.headerLabel.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.headerLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.headerLabel.Name = "headerLabel";
            this.headerLabel.Size = new System.Drawing.Size(514, 24);
            this.headerLabel.TabIndex = 0;
            this.headerLabel.Text = "Удаление программы";
            // 
            // warningLabel
            // 
            this.warningLabel.Appearance.ForeColor = System.Drawing.Color.FromArgb(32, 32, 32);
            this.warningLabel.Appearance.Options.UseForeColor = true;
            this.warningLabel.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.warningLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.warningLabel.Name = "warningLabel";
            this.warningLabel.Size = new System.Drawing.Size(514, 13);
            this.warningLabel.TabIndex = 1;
            this.warningLabel.Visible = false;
            // 
            // appDataCheckEdit
            // 
            this.appDataCheckEdit.Dock = System.Windows.Forms.DockStyle.Top;
            this.appDataCheckEdit.Name = "appDataCheckEdit";
            this.appDataCheckEdit.Properties.Caption = "Удалить данные пользователя";
            this.appDataCheckEdit.Size = new System.Drawing.Size(514, 19);
            this.appDataCheckEdit.TabIndex = 2;
            this.appDataCheckEdit.CheckedChanged += new System.EventHandler(this.appDataCheckEdit_CheckedChanged);
            // 
            // UninstalDetailsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.appDataCheckEdit);
            this.Controls.Add(this.warningLabel);
            this.Controls.Add(this.headerLabel);
            this.Name = "UninstalDetailsControl";
            this.Size = new System.Drawing.Size(514, 240);
            ((System.ComponentModel.ISupportInitialize)(this.appDataCheckEdit.Properties)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
