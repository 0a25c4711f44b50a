using System;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace InstHost
{
    /// <summary>
    /// Страница хода установки: заголовок, ход в процентах, текущая операция и журнал операций.
    /// </summary>
    public class FilesOperationsControl : XtraUserControl
    {
        private LabelControl headerLabel;
        private LabelControl captionLabel;
        private ProgressBarControl progressControl;
        private LabelControl operationLabel;
        private ListBoxControl logList;
        private string _logFileName;

        public FilesOperationsControl()
        {
            InitializeComponent();
        }

        public string HeaderText
        {
            get { return headerLabel.Text; }
            set { headerLabel.Text = value; }
        }

        public string MainCaption
        {
            get { return captionLabel.Text; }
            set { captionLabel.Text = value; }
        }

        public int Progress
        {
            get { return progressControl.Position; }
            set
            {
                if (value >= 0 && value <= 100)
                    progressControl.Position = value;
            }
        }

        /// <summary>
        /// Текущая операция; каждый новый текст добавляется строкой в журнал на странице.
        /// </summary>
        public string OperationText
        {
            get { return operationLabel.Text; }
            set
            {
                operationLabel.Text = value;
                if (string.IsNullOrEmpty(value))
                    return;
                logList.Items.Add(value);
                logList.SelectedIndex = logList.Items.Count - 1;
            }
        }

        /// <summary>
        /// Файл журнала установки.
        /// </summary>
        public string LogFileName
        {
            get { return _logFileName; }
            set { _logFileName = value; }
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.headerLabel = new DevExpress.XtraEditors.LabelControl();
            this.captionLabel = new DevExpress.XtraEditors.LabelControl();
            this.progressControl = new DevExpress.XtraEditors.ProgressBarControl();
            this.operationLabel = new DevExpress.XtraEditors.LabelControl();
            this.logList = new DevExpress.XtraEditors.ListBoxControl();
            ((System.ComponentModel.ISupportInitialize)(this.progressControl.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.logList)).BeginInit();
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
            // 
            // captionLabel
            // 
            this.captionLabel.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.captionLabel.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.captionLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.captionLabel.Name = "captionLabel";
            this.captionLabel.Size = new System.Drawing.Size(514, 20);
            this.captionLabel.TabIndex = 1;
            // 
            // progressControl
            // 
            this.progressControl.Dock = System.Windows.Forms.DockStyle.Top;
            this.progressControl.Name = "progressControl";
            this.progressControl.Properties.ShowTitle = true;
            this.progressControl.Size = new System.Drawing.Size(514, 24);
            this.progressControl.TabIndex = 2;
            // 
            // operationLabel
            // 
            this.operationLabel.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.operationLabel.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.operationLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.operationLabel.Name = "operationLabel";
            this.operationLabel.Size = new System.Drawing.Size(514, 20);
            this.operationLabel.TabIndex = 3;
            // 
            // logList
            // 
            this.logList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.logList.Name = "logList";
            this.logList.TabIndex = 4;
            // 
            // FilesOperationsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.logList);
            this.Controls.Add(this.operationLabel);
            this.Controls.Add(this.progressControl);
            this.Controls.Add(this.captionLabel);
            this.Controls.Add(this.headerLabel);
            this.Name = "FilesOperationsControl";
            this.Size = new System.Drawing.Size(514, 240);
            ((System.ComponentModel.ISupportInitialize)(this.progressControl.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.logList)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
