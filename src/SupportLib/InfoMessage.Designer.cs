namespace SupportLib
{
    partial class InfoMessage
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.mainTable = new System.Windows.Forms.TableLayoutPanel();
            this.roundedPanel = new System.Windows.Forms.TableLayoutPanel();
            this.buttonOK = new DevExpress.XtraEditors.SimpleButton();
            this.panelTextAll = new System.Windows.Forms.TableLayoutPanel();
            this.panelControlText = new DevExpress.XtraEditors.XtraScrollableControl();
            this.labelMessage = new DevExpress.XtraEditors.LabelControl();
            this.linkErrLogFile = new DevExpress.XtraEditors.HyperLinkEdit();
            this.pictureBoxStatus = new System.Windows.Forms.PictureBox();
            this.labelMore = new DevExpress.XtraEditors.LabelControl();
            this.roundedPanel.SuspendLayout();
            this.panelTextAll.SuspendLayout();
            this.panelControlText.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.linkErrLogFile.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxStatus)).BeginInit();
            this.mainTable.SuspendLayout();
            this.SuspendLayout();
            //
            // roundedPanel
            //
            this.roundedPanel.AutoScroll = true;
            this.roundedPanel.ColumnCount = 2;
            this.roundedPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 60F));
            this.roundedPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.roundedPanel.Controls.Add(this.pictureBoxStatus, 0, 0);
            this.roundedPanel.Controls.Add(this.panelTextAll, 1, 0);
            this.roundedPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.roundedPanel.Location = new System.Drawing.Point(3, 3);
            this.roundedPanel.Name = "roundedPanel";
            this.roundedPanel.RowCount = 1;
            this.roundedPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.roundedPanel.Size = new System.Drawing.Size(337, 87);
            this.roundedPanel.TabIndex = 0;
            this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top)));
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Location = new System.Drawing.Point(134, 96);
            this.buttonOK.Margin = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 1;
            this.buttonOK.Text = "OK";
            this.panelControlText.Size = new System.Drawing.Size(265, 32);
            this.panelControlText.Appearance.Options.UseTextOptions = true;
            this.panelControlText.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.panelControlText.Controls.Add(this.labelMessage);
            this.panelControlText.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelControlText.Location = new System.Drawing.Point(3, 3);
            this.panelControlText.Name = "panelControlText";
            this.panelControlText.TabIndex = 2;
            this.labelMessage.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top 
                        | System.Windows.Forms.AnchorStyles.Left 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.labelMessage.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.labelMessage.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.labelMessage.Location = new System.Drawing.Point(3, 0);
            this.labelMessage.Name = "labelMessage";
            this.labelMessage.Size = new System.Drawing.Size(265, 13);
            this.labelMessage.TabIndex = 1;
            this.labelMessage.Text = "";
            this.linkErrLogFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top 
                        | System.Windows.Forms.AnchorStyles.Left 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.linkErrLogFile.EditValue = "";
            this.linkErrLogFile.Location = new System.Drawing.Point(3, 60);
            this.linkErrLogFile.Name = "linkErrLogFile";
            this.linkErrLogFile.Properties.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.linkErrLogFile.Properties.Appearance.Options.UseBackColor = true;
            ((DevExpress.XtraEditors.Repository.RepositoryItem)(this.linkErrLogFile.Properties)).BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.linkErrLogFile.Size = new System.Drawing.Size(265, 18);
            this.linkErrLogFile.TabIndex = 4;
            this.pictureBoxStatus.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.pictureBoxStatus.Location = new System.Drawing.Point(3, 3);
            this.pictureBoxStatus.Name = "pictureBoxStatus";
            this.pictureBoxStatus.Size = new System.Drawing.Size(54, 50);
            this.pictureBoxStatus.TabIndex = 2;
            this.pictureBoxStatus.TabStop = false;
            this.labelMore.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left)));
            this.labelMore.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.labelMore.Location = new System.Drawing.Point(3, 41);
            this.labelMore.Name = "labelMore";
            this.labelMore.Size = new System.Drawing.Size(47, 13);
            this.labelMore.TabIndex = 2;
            this.labelMore.Text = "More info:";
            this.mainTable.ColumnCount = 1;
            this.mainTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.mainTable.Controls.Add(this.buttonOK, 0, 1);
            this.mainTable.Controls.Add(this.roundedPanel, 0, 0);
            this.mainTable.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainTable.Location = new System.Drawing.Point(0, 0);
            this.mainTable.Name = "mainTable";
            this.mainTable.RowCount = 2;
            this.mainTable.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.mainTable.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 35F));
            this.mainTable.Size = new System.Drawing.Size(343, 128);
            this.mainTable.TabIndex = 0;
            this.panelTextAll.ColumnCount = 1;
            this.panelTextAll.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.panelTextAll.Controls.Add(this.panelControlText, 0, 0);
            this.panelTextAll.Controls.Add(this.labelMore, 0, 1);
            this.panelTextAll.Controls.Add(this.linkErrLogFile, 0, 2);
            this.panelTextAll.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelTextAll.Location = new System.Drawing.Point(63, 3);
            this.panelTextAll.Name = "panelTextAll";
            this.panelTextAll.RowCount = 3;
            this.panelTextAll.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.panelTextAll.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.panelTextAll.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.panelTextAll.Size = new System.Drawing.Size(271, 81);
            this.panelTextAll.TabIndex = 1;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(343, 128);
            this.Controls.Add(this.mainTable);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "InfoMessage";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "";
            this.roundedPanel.ResumeLayout(false);
            this.panelTextAll.ResumeLayout(false);
            this.panelTextAll.PerformLayout();
            this.panelControlText.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.linkErrLogFile.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxStatus)).EndInit();
            this.mainTable.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel mainTable;
        private System.Windows.Forms.TableLayoutPanel roundedPanel;
        private DevExpress.XtraEditors.SimpleButton buttonOK;
        private System.Windows.Forms.TableLayoutPanel panelTextAll;
        private DevExpress.XtraEditors.XtraScrollableControl panelControlText;
        private DevExpress.XtraEditors.LabelControl labelMessage;
        private DevExpress.XtraEditors.HyperLinkEdit linkErrLogFile;
        private System.Windows.Forms.PictureBox pictureBoxStatus;
        private DevExpress.XtraEditors.LabelControl labelMore;
    }
}
