/*
 * A white, flat-styled DevExpress user control that shows one status picture. The constructor
 * builds the picture box with the loading image, and setting StatusIcon afterwards replaces it
 * with the loading, ok or gears resource.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SupportLib.Properties;

namespace SupportLib
{
    using Res = Resources;
    public class LoadingControl : DevExpress.XtraEditors.XtraUserControl
    {
        private IContainer components = null;
        private DevExpress.XtraEditors.PictureEdit pbLoad;

        #region Class implementation
        public enum IconEnum
        {
            Planet,
            Gears,
            Ok
        }

        /// <summary>
        /// Write-only; any value other than Planet or Ok, including Gears or an undefined cast
        /// value, shows the gears image.
        /// </summary>
        public IconEnum StatusIcon
        {
            set
            {
                if (value == IconEnum.Planet)
                    pbLoad.Image = Res.loading;
                else if (value == IconEnum.Ok)
                    this.pbLoad.Image = Res.ok;
                else
                    pbLoad.Image = Res.gears;
            }
        }
        #endregion Class implementation

        public LoadingControl()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.pbLoad = new DevExpress.XtraEditors.PictureEdit();
            ((System.ComponentModel.ISupportInitialize)(this.pbLoad.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // pbLoad
            // 
            this.pbLoad.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.pbLoad.EditValue = Res.loading;
            this.pbLoad.Location = new Point(114, 35);
            this.pbLoad.Name = "pbLoad";
            this.pbLoad.Properties.AllowFocused = false;
            this.pbLoad.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.pbLoad.Properties.ShowMenu = false;
            this.pbLoad.Size = new Size(126, 100);
            this.pbLoad.TabIndex = 6;
            // 
            // LoadingControl
            // 
            this.Appearance.BackColor = Color.White;
            this.Appearance.Options.UseBackColor = true;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.pbLoad);
            this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.Name = "LoadingControl";
            this.Size = new Size(355, 219);
            ((System.ComponentModel.ISupportInitialize)(this.pbLoad.Properties)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
