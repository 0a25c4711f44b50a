using System;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using SupportLib.Services;

namespace InstHost
{
    /// <summary>
    /// Страница выбора папки установки.
    /// </summary>
    public class ChoosePathControl : XtraUserControl
    {
        private LabelControl captionLabel;
        private TextEdit pathEdit;
        private SimpleButton browseButton;

        public ChoosePathControl()
        {
            InitializeComponent();

            InstallerService.OnCommand += OnServiceCommand;
            Disposed += (sender, e) => InstallerService.OnCommand -= OnServiceCommand;
        }

        /// <summary>
        /// Команда службы установщика InsertPath: папка установки из аргумента команды.
        /// </summary>
        private void OnServiceCommand(object sender, ServiceCommandArgs e)
        {
            if (e.Command != InstallerServiceCommand.InsertPath)
                return;

            try
            {
                Invoke(new MethodInvoker(() => Path = e.Argument));
                InstallerService.Instance.ExecutedCommand = InstallerServiceCommand.None;
            }
            catch (Exception ex)
            {
                InstInterface.Logger.WriteE("Command execution error.\r\n" + ex);
            }
        }

        /// <summary>
        /// Папка установки.
        /// </summary>
        public string Path
        {
            get { return pathEdit.Text; }
            set { pathEdit.Text = value; }
        }

        private void browseButton_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                dialog.SelectedPath = Path;
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    Path = dialog.SelectedPath;
            }
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.captionLabel = new DevExpress.XtraEditors.LabelControl();
            this.pathEdit = new DevExpress.XtraEditors.TextEdit();
            this.browseButton = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.pathEdit.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // captionLabel
            // 
            this.captionLabel.Location = new System.Drawing.Point(20, 30);
            this.captionLabel.Name = "captionLabel";
            this.captionLabel.TabIndex = 0;
            this.captionLabel.Text = "Выберите папку для установки:";
            // 
            // pathEdit
            // 
            this.pathEdit.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.pathEdit.Location = new System.Drawing.Point(20, 52);
            this.pathEdit.Name = "pathEdit";
            this.pathEdit.Size = new System.Drawing.Size(396, 20);
            this.pathEdit.TabIndex = 1;
            // 
            // browseButton
            // 
            this.browseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.browseButton.Location = new System.Drawing.Point(424, 50);
            this.browseButton.Name = "browseButton";
            this.browseButton.Size = new System.Drawing.Size(90, 24);
            this.browseButton.TabIndex = 2;
            this.browseButton.Text = "Обзор...";
            this.browseButton.Click += new System.EventHandler(this.browseButton_Click);
            // 
            // ChoosePathControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.browseButton);
            this.Controls.Add(this.pathEdit);
            this.Controls.Add(this.captionLabel);
            this.Name = "ChoosePathControl";
            this.Size = new System.Drawing.Size(534, 240);
            ((System.ComponentModel.ISupportInitialize)(this.pathEdit.Properties)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
