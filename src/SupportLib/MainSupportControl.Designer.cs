namespace SupportLib
{
    partial class MainSupportControl
    {
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainSupportControl));
            this.imageCollection1 = new DevExpress.Utils.ImageCollection();
            this.captionLabel = new System.Windows.Forms.Label();
            this.mainTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.integrationPanel = new DevExpress.XtraEditors.PanelControl();
            this.headerLabel = new DevExpress.XtraEditors.LabelControl();
            this.operationNameLabel = new DevExpress.XtraEditors.LabelControl();
            this.pictureEdit1 = new DevExpress.XtraEditors.PictureEdit();
            ((System.ComponentModel.ISupportInitialize)(this.imageCollection1)).BeginInit();
            this.mainTableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.integrationPanel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureEdit1.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // imageCollection1
            // 
            this.imageCollection1.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("imageCollection1.ImageStream")));
            this.imageCollection1.Images.SetKeyName(0, "image1.png");
            this.imageCollection1.Images.SetKeyName(1, "image2.png");
            // 
            // captionLabel
            // 
            this.captionLabel.AutoSize = true;
            this.captionLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.captionLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.captionLabel.ForeColor = System.Drawing.Color.FromArgb(50, 50, 50);
            this.captionLabel.Location = new System.Drawing.Point(3, 6);
            this.captionLabel.Margin = new System.Windows.Forms.Padding(3, 6, 3, 0);
            this.captionLabel.Name = "captionLabel";
            this.captionLabel.Size = new System.Drawing.Size(212, 13);
            this.captionLabel.TabIndex = 3;
            this.captionLabel.Text = "captionLabel";
            this.captionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // mainTableLayoutPanel
            // 
            this.mainTableLayoutPanel.ColumnCount = 1;
            this.mainTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.mainTableLayoutPanel.Controls.Add(this.integrationPanel, 0, 2);
            this.mainTableLayoutPanel.Controls.Add(this.headerLabel, 0, 0);
            this.mainTableLayoutPanel.Controls.Add(this.operationNameLabel, 0, 1);
            this.mainTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainTableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.mainTableLayoutPanel.Name = "mainTableLayoutPanel";
            this.mainTableLayoutPanel.RowCount = 3;
            this.mainTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.mainTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.mainTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.mainTableLayoutPanel.Size = new System.Drawing.Size(405, 268);
            this.mainTableLayoutPanel.TabIndex = 0;
            this.mainTableLayoutPanel.Visible = false;
            // 
            // integrationPanel
            // 
            this.integrationPanel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.integrationPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.integrationPanel.Location = new System.Drawing.Point(0, 38);
            this.integrationPanel.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
            this.integrationPanel.LookAndFeel.UseDefaultLookAndFeel = false;
            this.integrationPanel.Margin = new System.Windows.Forms.Padding(0);
            this.integrationPanel.Name = "integrationPanel";
            this.integrationPanel.Size = new System.Drawing.Size(405, 230);
            this.integrationPanel.TabIndex = 1;
            // 
            // headerLabel
            // 
            this.headerLabel.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.headerLabel.Appearance.ForeColor = System.Drawing.Color.Maroon;
            this.headerLabel.Location = new System.Drawing.Point(3, 3);
            this.headerLabel.Name = "headerLabel";
            this.headerLabel.Size = new System.Drawing.Size(57, 13);
            this.headerLabel.TabIndex = 0;
            this.headerLabel.Text = "headerLabel";
            // 
            // operationNameLabel
            // 
            this.operationNameLabel.Appearance.ForeColor = System.Drawing.Color.DimGray;
            this.operationNameLabel.Location = new System.Drawing.Point(3, 22);
            this.operationNameLabel.Name = "operationNameLabel";
            this.operationNameLabel.Size = new System.Drawing.Size(63, 13);
            this.operationNameLabel.TabIndex = 2;
            this.operationNameLabel.Text = "operation";
            // 
            // pictureEdit1
            // 
            this.pictureEdit1.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.pictureEdit1.EditValue = global::SupportLib.Properties.Resources.LoadingImage;
            this.pictureEdit1.Location = new System.Drawing.Point(99, 44);
            this.pictureEdit1.Name = "pictureEdit1";
            this.pictureEdit1.Properties.AllowFocused = false;
            this.pictureEdit1.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.pictureEdit1.Properties.ShowMenu = false;
            this.pictureEdit1.Size = new System.Drawing.Size(206, 100);
            this.pictureEdit1.TabIndex = 5;
            // 
            // MainSupportControl
            // 
            this.Appearance.BackColor = System.Drawing.Color.White;
            this.Appearance.Options.UseBackColor = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pictureEdit1);
            this.Controls.Add(this.mainTableLayoutPanel);
            this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.Name = "MainSupportControl";
            this.Size = new System.Drawing.Size(405, 268);
            ((System.ComponentModel.ISupportInitialize)(this.imageCollection1)).EndInit();
            this.mainTableLayoutPanel.ResumeLayout(false);
            this.mainTableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.integrationPanel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureEdit1.Properties)).EndInit();
            this.ResumeLayout(false);
        }

        private DevExpress.Utils.ImageCollection imageCollection1;
        private System.Windows.Forms.Label captionLabel;
        private System.Windows.Forms.TableLayoutPanel mainTableLayoutPanel;
        private DevExpress.XtraEditors.LabelControl headerLabel;
        private DevExpress.XtraEditors.PanelControl integrationPanel;
        private DevExpress.XtraEditors.LabelControl operationNameLabel;
        private DevExpress.XtraEditors.PictureEdit pictureEdit1;
    }
}
