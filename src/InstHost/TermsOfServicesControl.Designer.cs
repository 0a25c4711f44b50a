namespace InstHost
{
	partial class TermsOfServicesControl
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

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			runRegistrationLabel = new DevExpress.XtraEditors.LabelControl();
			checkEdit = new DevExpress.XtraEditors.CheckEdit();
			orderingLabel = new DevExpress.XtraEditors.LabelControl();
			textEdit = new DevExpress.XtraEditors.TextEdit();
			tableLayoutPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(checkEdit.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(textEdit.Properties)).BeginInit();
			SuspendLayout();
			// 
			// tableLayoutPanel
			// 
			tableLayoutPanel.ColumnCount = 1;
			tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			tableLayoutPanel.Controls.Add(runRegistrationLabel, 0, 0);
			tableLayoutPanel.Controls.Add(checkEdit, 0, 3);
			tableLayoutPanel.Controls.Add(orderingLabel, 0, 1);
			tableLayoutPanel.Controls.Add(textEdit, 0, 2);
			tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
			tableLayoutPanel.Name = "tableLayoutPanel";
			tableLayoutPanel.RowCount = 4;
			tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 90F));
			tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			tableLayoutPanel.Size = new System.Drawing.Size(463, 252);
			tableLayoutPanel.TabIndex = 0;
			// 
			// checkEdit
			// 
			checkEdit.Anchor = System.Windows.Forms.AnchorStyles.Top;
			checkEdit.Location = new System.Drawing.Point(196, 151);
			checkEdit.Margin = new System.Windows.Forms.Padding(3, 6, 3, 3);
			checkEdit.Name = "checkEdit";
			checkEdit.Properties.Appearance.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			checkEdit.Properties.Appearance.Options.UseFont = true;
			checkEdit.Properties.AutoWidth = true;
			checkEdit.Properties.Caption = "I agree";
			checkEdit.Size = new System.Drawing.Size(71, 19);
			checkEdit.TabIndex = 1;
			checkEdit.CheckedChanged += new System.EventHandler(OnAcceptQueryChecked);
			// 
			// runRegistrationLabel
			// 
			runRegistrationLabel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			runRegistrationLabel.Appearance.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			runRegistrationLabel.Appearance.ForeColor = System.Drawing.Color.FromArgb(31, 71, 163);
			runRegistrationLabel.Cursor = System.Windows.Forms.Cursors.Hand;
			runRegistrationLabel.Location = new System.Drawing.Point(154, 73);
			runRegistrationLabel.Name = "runRegistrationLabel";
			runRegistrationLabel.Size = new System.Drawing.Size(154, 14);
			runRegistrationLabel.TabIndex = 0;
			runRegistrationLabel.Text = "Terms of service";
			runRegistrationLabel.Click += new System.EventHandler(OnTermsLinkClick);
			// 
			// textEdit
			// 
			textEdit.Anchor = System.Windows.Forms.AnchorStyles.None;
			textEdit.EditValue = "https://terms.example/";
			textEdit.Location = new System.Drawing.Point(131, 122);
			textEdit.Name = "textEdit";
			textEdit.Properties.Appearance.BackColor = System.Drawing.Color.White;
			textEdit.Properties.Appearance.Options.UseBackColor = true;
			textEdit.Properties.Appearance.Options.UseTextOptions = true;
			textEdit.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
			textEdit.Properties.ReadOnly = true;
			textEdit.Size = new System.Drawing.Size(200, 20);
			textEdit.TabIndex = 3;
			textEdit.Visible = false;
			// 
			// orderingLabel
			// 
			orderingLabel.Anchor = System.Windows.Forms.AnchorStyles.None;
			orderingLabel.Location = new System.Drawing.Point(46, 98);
			orderingLabel.Margin = new System.Windows.Forms.Padding(3, 8, 3, 8);
			orderingLabel.Name = "orderingLabel";
			orderingLabel.Size = new System.Drawing.Size(371, 13);
			orderingLabel.TabIndex = 2;
			orderingLabel.Text = "13b49559-f525-40e4-8591-9154a9dcf866";
			orderingLabel.Visible = false;
			// 
			// TermsOfServicesControl
			// 
			Appearance.BackColor = System.Drawing.Color.White;
			Appearance.Options.UseBackColor = true;
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			Controls.Add(tableLayoutPanel);
			Name = "TermsOfServicesControl";
			Size = new System.Drawing.Size(463, 252);
			tableLayoutPanel.ResumeLayout(false);
			tableLayoutPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(checkEdit.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(textEdit.Properties)).EndInit();
			ResumeLayout(false);
		}

		#endregion
        
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
		private DevExpress.XtraEditors.CheckEdit checkEdit;
		private DevExpress.XtraEditors.LabelControl runRegistrationLabel;
		private DevExpress.XtraEditors.LabelControl orderingLabel;
		private DevExpress.XtraEditors.TextEdit textEdit;
	}
}
