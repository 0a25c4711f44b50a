using System;
using System.IO;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using InstInterface;

namespace InstHost
{
    /// <summary>
    /// Страница ярлыков установленного продукта: отмеченные ярлыки создаются на рабочем столе.
    /// </summary>
    public class ShortcutsControl : XtraUserControl
    {
        private IProductInstallInstruction _installedProduct;
        private LabelControl headerLabel;
        private LabelControl infoLabel;
        private CheckedListBoxControl shortcutsList;

        public ShortcutsControl()
        {
            InitializeComponent();
        }

        public string HeaderText
        {
            get { return headerLabel.Text; }
            set { headerLabel.Text = value; }
        }

        public IProductInstallInstruction InstalledProduct
        {
            get { return _installedProduct; }
            set { _installedProduct = value; }
        }

        public void UpdateShortcutsAndParamsInfo(string message)
        {
            infoLabel.Text = message;
        }

        /// <summary>
        /// Заполняет список ярлыками установленного продукта.
        /// </summary>
        public void InitShortcutsList()
        {
            shortcutsList.Items.Clear();
            foreach (ProductShortcut shortcut in InstalledProduct.ProductShortcuts)
                shortcutsList.Items.Add(shortcut, shortcut.Name, CheckState.Checked, true);
        }

        /// <summary>
        /// Создаёт отмеченные ярлыки на рабочем столе пользователя
        /// (файл .url в Windows, .desktop в других системах).
        /// </summary>
        public void CreateShortcuts()
        {
            string desktop = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
            bool unix = SupportLib.Utils.IsUnixPlatform(SupportLib.Utils.CurrentPlatform());
            foreach (CheckedListBoxItem item in shortcutsList.CheckedItems)
            {
                ProductShortcut shortcut = (ProductShortcut)item.Value;
                try
                {
                    Directory.CreateDirectory(desktop);
                    string name = shortcut.Name;
                    foreach (char c in System.IO.Path.GetInvalidFileNameChars())
                        name = name.Replace(c, '_');
                    string fileName = System.IO.Path.Combine(desktop, name + (unix ? ".desktop" : ".url"));
                    string text = unix
                        ? "[Desktop Entry]\nType=Application\nName=" + shortcut.Name + "\nExec=\"" + shortcut.Target + "\"\n"
                        : "[InternetShortcut]\r\nURL=" + new Uri(System.IO.Path.GetFullPath(shortcut.Target)).AbsoluteUri + "\r\n";
                    File.WriteAllText(fileName, text);
                    Logger.Write("Shortcut created: " + fileName);
                }
                catch (Exception ex)
                {
                    Logger.Write("Shortcut creation failed: " + shortcut.Name + "\n" + ex, Logger.MessageStatus.Error);
                }
            }
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.headerLabel = new DevExpress.XtraEditors.LabelControl();
            this.infoLabel = new DevExpress.XtraEditors.LabelControl();
            this.shortcutsList = new DevExpress.XtraEditors.CheckedListBoxControl();
            ((System.ComponentModel.ISupportInitialize)(this.shortcutsList)).BeginInit();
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
            // infoLabel
            // 
            this.infoLabel.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.infoLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.infoLabel.Name = "infoLabel";
            this.infoLabel.Size = new System.Drawing.Size(514, 36);
            this.infoLabel.TabIndex = 1;
            this.infoLabel.Text = "Отметьте ярлыки, которые нужно создать на рабочем столе.";
            // 
            // shortcutsList
            // 
            this.shortcutsList.CheckOnClick = true;
            this.shortcutsList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.shortcutsList.Name = "shortcutsList";
            this.shortcutsList.TabIndex = 2;
            // 
            // ShortcutsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.shortcutsList);
            this.Controls.Add(this.infoLabel);
            this.Controls.Add(this.headerLabel);
            this.Name = "ShortcutsControl";
            this.Size = new System.Drawing.Size(514, 240);
            ((System.ComponentModel.ISupportInitialize)(this.shortcutsList)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
