/*
 * Keeps the installer wizard's Back and Next buttons in step with the state of each page's
 * controls: terms agreement, system check result, product selection and support control. A passed
 * system check skips ahead to the path or main instruction page. Options and installation steps
 * also reset the shared InstallerService singleton's ExecutedCommand. The install step blocks
 * until the support control reports that its user sessions are processed.
 */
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

        private void termsOfServicesControl1_IsAgreeChanged(object sender, EventArgs e)
        {
            // Next is gated on whichever page is selected, so agreeing enables Next on the current
            // page, not only the terms page.
            if (wizardControl1.SelectedPage != null)
                wizardControl1.SelectedPage.AllowNext = termsOfServicesControl1.IsAgree;
        }

        private void UpdateCurrentPage()
        {
            // The handler ignores its arguments, so null sender and args are enough to re-apply
            // the agreement state.
            termsOfServicesControl1_IsAgreeChanged(null, null);
        }

        #endregion

        #region Check System Requirements

        private void CheckSystemRequirements()
        {
            requirementsWarningWizardPage.AllowBack = true;
            requirementsWarningWizardPage.AllowNext = !potentiallyInstalledProductsControl.SystemPassed;
            // On failure the wizard stays on the warning page and nothing is logged.
            if (!potentiallyInstalledProductsControl.SystemPassed)
                return;

            // The path page is shown when some product has requirements; otherwise
            // PrepareMainInstruction decides the next page.
            wizardControl1.SelectedPage = HasProductsWithRequirements() ? choosePathWizardPage : PrepareMainInstruction();
            Logger.Write(
                "wizardControl_SelectedPageChanging()" + (!potentiallyInstalledProductsControl.SystemPassed ? " Checking system requirements failed." : " Checking system requirements passed."),
                !potentiallyInstalledProductsControl.SystemPassed ? InstInterface.Logger.MessageStatus.Error : InstInterface.Logger.MessageStatus.Success);
        }

        #endregion

        #region Choose Products

        private void ProductsLoaded()
        {
            // At least one selected product is needed before the user can continue.
            productsWizardPage.AllowNext = productListControl.ProductsSelected.Count > 0;
        }

        private void ProductSelectionChanged()
        {
            productsWizardPage.AllowNext = productListControl.ProductsSelected.Count > 0;
        }

        #endregion

        #region Choose Options

        private void UpdateOptionsPage()
        {
            supportWizardPage.AllowBack = true;
            supportWizardPage.AllowNext = mainSupportControl1.GetCurrentUserControl() != null;

            if (Program.TestSystem)
            {
                // In test mode the license counts as received at once, with no pending command.
                SupportLib.Services.InstallerService.Instance.ExecutedCommand =
                    SupportLib.Services.InstallerServiceCommand.None;
                SupportLib.Services.InstallerService.Instance.LicenseReceived = true;
            }
        }

        #endregion

        #region Products are installing

        private void WaitForUserControlSessions()
        {
            // This polls every 200 ms on the calling thread with no timeout, blocking it until the
            // sessions report done.
            while (!mainSupportControl1.ProcessUserControlSessions())
            {
                System.Threading.Thread.Sleep(200);
            }
            SupportLib.Services.InstallerService.Instance.ExecutedCommand =
                SupportLib.Services.InstallerServiceCommand.None;
        }

        #endregion
    }
}
