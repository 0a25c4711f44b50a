/*
 * Provides static installer helpers: a factory for the wizard form, a startup step that may enable
 * DevExpress form skinning and Office skins, and message-box wrappers. Every message path ends in
 * XtraMessageBox.Show, with a null caption replaced by string-table entry 1136.
 */
using System;
using InstInterface;
using System.Windows.Forms;
using System.Xml.Serialization;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.Controls;

using DevExpress.Skins;

using InstGlobal;
using Microsoft.Win32;
using System.Runtime.CompilerServices;


namespace Installer
{
    internal static class InstallerSetup
    {
        #region Main Form
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Form CreateMainForm()
        {
            // Each call returns a new wizard form, not a shared one.
            return new InstHost.InstallerWizardForm();
        }
        #endregion        

        #region Class Message Function

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ShowError(string msg)
        {
            // Errors go through the four-argument overload with an OK button and error icon.
            ShowMessage(msg, NumberedStrings.Table.GetString(1136), 
                MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Initialize()
        {
            InstInterface.Requirements.MinOSVersionRequirement minOSVersionRequirement1 = new InstInterface.Requirements.MinOSVersionRequirement();
            minOSVersionRequirement1.Version = InstInterface.Requirements.MinOSVersionRequirement.OSNamesEnum.WindowsVista;
            minOSVersionRequirement1.Define();
            // When the Windows Vista minimum is met, the method returns early, so skinning and
            // skin registration run only on systems that fail this check.
            if (minOSVersionRequirement1.IsAvailable)
            {
                return;
            }

            DevExpress.Skins.SkinManager.EnableFormSkins();

            DevExpress.UserSkins.OfficeSkins.Register();
        }
        
        #region Class Message Function
        [MethodImpl(MethodImplOptions.NoInlining)] 
        public static void ShowMessage(string msg, string caption = null)
        {
            // Only a null caption falls back; an empty string is shown as given.
            XtraMessageBox.Show(msg, caption ?? NumberedStrings.Table.GetString(1136));
        }

        [MethodImpl(MethodImplOptions.NoInlining)] 
        public static void ShowMessage(string msg, string caption, MessageBoxButtons buttons, 
            MessageBoxIcon icons)
        {
            XtraMessageBox.Show(msg, caption ?? NumberedStrings.Table.GetString(1136), buttons, icons);
        }
        #endregion



    }
}
