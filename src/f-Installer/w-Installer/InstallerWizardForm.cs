#region Using declarations

using System;
using System.Windows.Forms;

using DevExpress.XtraEditors;
using DevExpress.XtraWizard;
using InstInterface;
using InstResources;
using Instructions;
using SupportLib;
using SupportLib.Services;
using Logger = InstInterface.Logger;
using MessageBox = DevExpress.XtraEditors.XtraMessageBox;

#endregion

namespace InstHost
{
    public partial class InstallerWizardForm : XtraForm, IProductInstallInstructionProcessor
    {
        #region WizardControl events

        private void termsControl_IsAgreeChanged(object sender, EventArgs e)
        {
            if (zo2JsRdPSa.SelectedPage != null)
                zo2JsRdPSa.SelectedPage.AllowNext = B1Uy4X6ias.IsAgree;
        }

        private void UpdateCurrentPage()
        {
            cd0Jpjyscs(null, null);
        }

        #endregion

        #region Installer Page 1: Check System Requirements

        private void CheckSystemRequirements()
        {
            WggJiU375b.AllowBack = true;
            WggJiU375b.AllowNext = !OPwyKTOsGo.SystemPassed;
            if (OPwyKTOsGo.SystemPassed)
                return;

            zo2JsRdPSa.SelectedPage = nODJJBbZTO() ? zNgyJYO9OQ : prRJQlEgh0();
            Logger.Write(
                "wizardControl_SelectedPageChanging()" + (!OPwyKTOsGo.SystemPassed ? " Checking system requirements failed." : " Checking system requirements passed."),
                !OPwyKTOsGo.SystemPassed ? InstInterface.Logger.MessageStatus.Error : InstInterface.Logger.MessageStatus.Success);
        }

        #endregion

        #region Installer Page 3: Choose Products

        private void ProductsLoaded()
        {
            S8Dybhg9KC.AllowNext = Pl7yr7TaDh.ProductsSelected.Count > 0;
        }

        private void ProductSelectionChanged()
        {
            S8Dybhg9KC.AllowNext = Pl7yr7TaDh.ProductsSelected.Count > 0;
        }

        #endregion

        #region Installer Page 6: Choose Options

        private void UpdateOptionsPage()
        {
            CyuywdUBOs.AllowBack = true;
            CyuywdUBOs.AllowNext = PKiy5QupjQ.GetCurrentUserControl() != null;

            if (Program.TestSystem)
            {
                SupportLib.Services.InstallerService.Instance.ExecutedCommand =
                    SupportLib.Services.InstallerServiceCommand.None;
                aBa28mEEgoqvPFho808(SupportLib.Services.InstallerService.Instance, true);
            }
        }

        #endregion

        #region Installer Page 5A:Products are installing 

        private void WaitForUserControlSessions()
        {
            while (!PKiy5QupjQ.ProcessUserControlSessions())
            {
                System.Threading.Thread.Sleep(200);
            }
            SupportLib.Services.InstallerService.Instance.ExecutedCommand =
                SupportLib.Services.InstallerServiceCommand.None;
        }

        #endregion
    }
}
