/*
 * Shows two skin pictures with a check box under each, randomly swaps which picture and which
 * checked state sit on each side, and reports the chosen and default skin to a web endpoint.
 * SetRandomPics sets the shared designMode and chkdMdrn flags and the first checks. Skin_Changed
 * then keeps one box checked and updates setUserSkin from designMode. SkinSelectedOperations reads
 * UserSelect and DefaultSelect to build its request. The updateCheck flag stops the check handler
 * from reacting to changes made by code.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using System.Drawing;
using System.Net;
using InstInterface;

namespace InstHost
{
	public class SelectSkinControl : DevExpress.XtraEditors.XtraUserControl
	{
		/// <summary>
		/// True when SetRandomPics chose the swapped layout; decides which box's state Skin_Changed
		/// copies into setUserSkin.
		/// </summary>
		private bool		designMode		= false;
		private bool		chkdMdrn		= false;
		private bool		setUserSkin		= false;
        private bool        updateCheck     = false; // flag for updating the control
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private DevExpress.XtraEditors.PictureEdit picPrev;
		private DevExpress.XtraEditors.PictureEdit pkPicker;
		private DevExpress.XtraEditors.CheckEdit rdMordern;
		private DevExpress.XtraEditors.CheckEdit rdBlack;
		private DevExpress.XtraEditors.LabelControl labelControl1;
		public string DefaultSelect
		{
			get { return (chkdMdrn) ? "Office 2013" : "Office 2013"; }
		}
		public string UserSelect
		{
			get { return (setUserSkin) ? "Office 2013" : "Office 2013"; }
		}

		public SelectSkinControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Both boxes share one handler, so a click on either is resolved in one place.
			this.rdMordern.CheckedChanged += new System.EventHandler(Skin_Changed);
			this.rdBlack.CheckedChanged += new System.EventHandler(Skin_Changed);
		}

		// keeps exactly one of the two skin boxes checked and remembers the user's choice
		private void Skin_Changed(object sender, System.EventArgs e)
		{
			if (updateCheck)
				return;

			// Setting Checked below raises CheckedChanged again; with the flag set, those nested
			// calls return at once instead of recursing.
			updateCheck = true;
			// Comparing with sender leaves the clicked box checked even when the click had just
			// unchecked it. The pair therefore never ends with both or neither checked.
			rdMordern.Checked = sender == rdMordern;
			rdBlack.Checked = sender == rdBlack;
			setUserSkin = designMode ? rdMordern.Checked : rdBlack.Checked;
			updateCheck = false;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.picPrev = new DevExpress.XtraEditors.PictureEdit();
			this.pkPicker = new DevExpress.XtraEditors.PictureEdit();
			this.rdMordern = new DevExpress.XtraEditors.CheckEdit();
			this.rdBlack = new DevExpress.XtraEditors.CheckEdit();
			this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
			this.tableLayoutPanel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.picPrev.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pkPicker.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.rdMordern.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.rdBlack.Properties)).BeginInit();
			this.SuspendLayout();
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.ColumnCount = 2;
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tableLayoutPanel1.Controls.Add(this.picPrev, 1, 0);
			this.tableLayoutPanel1.Controls.Add(this.pkPicker, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.rdMordern, 0, 1);
			this.tableLayoutPanel1.Controls.Add(this.rdBlack, 1, 1);
			this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel1.Location = new System.Drawing.Point(10, 10);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 2;
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.Size = new System.Drawing.Size(504, 190);
			this.tableLayoutPanel1.TabIndex = 0;
			// 
			// picPrev
			// 
			this.picPrev.Dock = System.Windows.Forms.DockStyle.Fill;
			this.picPrev.EditValue = InstHost.Properties.Resources.black1;
			this.picPrev.Location = new System.Drawing.Point(264, 8);
			this.picPrev.Margin = new System.Windows.Forms.Padding(12, 8, 4, 8);
			this.picPrev.Name = "picPrev";
			this.picPrev.Properties.AllowFocused = false;
			this.picPrev.Properties.Appearance.BackColor = System.Drawing.Color.Transparent;
			this.picPrev.Properties.Appearance.Options.UseBackColor = true;
			this.picPrev.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.picPrev.Properties.NullText = "The picture from ccontrol panel webpage will show here.";
			this.picPrev.Properties.ShowMenu = false;
			this.picPrev.Size = new System.Drawing.Size(236, 145);
			this.picPrev.TabIndex = 3;
            // 
            // pkPicker
            // 
            this.pkPicker.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pkPicker.EditValue = InstHost.Properties.Resources.ModernSample;
			this.pkPicker.Location = new System.Drawing.Point(4, 8);
			this.pkPicker.Margin = new System.Windows.Forms.Padding(4, 8, 12, 8);
			this.pkPicker.Name = "pkPicker";
			this.pkPicker.Properties.AllowFocused = false;
			this.pkPicker.Properties.Appearance.BackColor = System.Drawing.Color.Transparent;
			this.pkPicker.Properties.Appearance.Options.UseBackColor = true;
			this.pkPicker.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.pkPicker.Properties.NullText = "The picture from ccontrol panel webpage will show here.";
			this.pkPicker.Properties.ShowMenu = false;
			this.pkPicker.Size = new System.Drawing.Size(236, 145);
			this.pkPicker.TabIndex = 2;
			// 
			// rdMordern
			// 
			this.rdMordern.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.rdMordern.Location = new System.Drawing.Point(87, 164);
			this.rdMordern.Name = "rdMordern";
			// 
			// rdMordern.Properties
			// 
			this.rdMordern.Properties.AllowFocused = false;
			this.rdMordern.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.rdMordern.Properties.Appearance.Options.UseFont = true;
			this.rdMordern.Properties.AutoWidth = true;
			this.rdMordern.Properties.Caption = "Office 2013";
			this.rdMordern.Size = new System.Drawing.Size(78, 23);
			this.rdMordern.TabIndex = 4;
			// 
			// rdBlack
			// 
			this.rdBlack.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.rdBlack.Location = new System.Drawing.Point(342, 164);
			this.rdBlack.Name = "rdBlack";
			// 
			// rdBlack.Properties
			// 
			this.rdBlack.Properties.AllowFocused = false;
			this.rdBlack.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.rdBlack.Properties.Appearance.Options.UseFont = true;
			this.rdBlack.Properties.AutoWidth = true;
			this.rdBlack.Properties.Caption = "Office 2013";
			this.rdBlack.Size = new System.Drawing.Size(72, 23);
			this.rdBlack.TabIndex = 5;
			// 
			// labelControl1
			// 
			this.labelControl1.Location = new System.Drawing.Point(7, 7);
			this.labelControl1.Name = "labelControl1";
			this.labelControl1.Size = new System.Drawing.Size(63, 13);
			this.labelControl1.TabIndex = 1;
			this.labelControl1.Text = "labelControl1";
			this.labelControl1.Visible = false;
			// 
			// SelectSkinControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.labelControl1);
			this.Controls.Add(this.tableLayoutPanel1);
			this.Name = "SelectSkinControl";
			this.Padding = new System.Windows.Forms.Padding(10);
			this.Size = new System.Drawing.Size(524, 210);
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.picPrev.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pkPicker.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.rdMordern.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.rdBlack.Properties)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		// choose a random picture as the preview
		public void SetRandomPics()
		{
			// Kept true across the Checked assignments so Skin_Changed does not overwrite the
			// random state.
			updateCheck = true;
			Random rand = new Random(new Random().Next());
			// Each NextDouble() >= 0.5 test is about an even chance.
			designMode = rand.NextDouble() >= 0.5;
			chkdMdrn = rand.NextDouble() >= 0.5;
            if (designMode)
            {
                pkPicker.Image = Properties.Resources.black1;
                picPrev.Image = Properties.Resources.ModernSample;
                rdMordern.Text = "Office 2013";
                rdBlack.Text = "Office 2013";
                rdMordern.Checked = chkdMdrn;
                rdBlack.Checked = !chkdMdrn;
            }
            else
            {
                pkPicker.Image = Properties.Resources.ModernSample;
                picPrev.Image = Properties.Resources.black1;
                rdMordern.Text = "Office 2013";
                rdBlack.Text = "Office 2013";
                rdMordern.Checked = !chkdMdrn;
                rdBlack.Checked = chkdMdrn;
            }
            setUserSkin = chkdMdrn;
			updateCheck = false;
		}

		// the skin selecting operations.
		public void SkinSelectedOperations()
		{
			try
			{
				Logger.Write("Debugging SkinSelection Operations");
				WebResponse response = null;

				WebRequest request = WebRequest.Create( "http://stats.example/SkinSelect.cgi?SkinSelect=" + UserSelect + "&DefaultSkin=" + DefaultSelect);
				// Timeout is in milliseconds, so the request waits at most 10 seconds.
				request.Timeout = 10000;
				response = request.GetResponse();
				if( response == null ) 
					return;

				Logger.Write("Logging UserSkinSelection: " + ((System.Net.HttpWebResponse)response).StatusDescription);
				response.Close();
			}
			catch(System.Exception e)
			{
				// Failures such as a timeout or an error status are logged and not rethrown, so
				// the caller carries on.
				Logger.WriteE("Exception: " + e);    
			}

		}
	}
}
