/*
 * Handles the wizard's page-changing event and steers navigation by replacing the target page or
 * cancelling the move, with separate flows for install and uninstall runs. The install flow runs
 * from products to terms, then through an optional requirements check or install-path check, and
 * on to the component support, shortcuts and run-after pages. The uninstall flow runs from
 * products to uninstall details. The __productsSelected snapshot of the list control's selection,
 * and __currentInstruction, are shared across steps. PrepareMainInstruction sets
 * __currentInstruction from the first selected product before GetPageForProductType chooses the
 * next page.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using InstInterface;
using InstInterface.Requirements;
using SupportLib.Services;
using DevExpress.XtraWizard;
using DotNet4Replacement;

namespace InstHost
{
    public partial class InstallerWizardForm : XtraForm, IProductInstallInstructionProcessor
    {
        /// <summary>
        /// The blocks below are independent ifs, not else-ifs, so a later block sees any page an
        /// earlier block set. For example, leaving terms forward for requirementsWarningWizardPage
        /// then matches the block that starts the requirements scan. The done-page refresh runs
        /// before the abort check, so the final report still updates after the user aborts.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SelectPageWasChanged(object sender, WizardPageChangingEventArgs e)
        {
            bool makeRecover;
            var selInstallDir = "";
            Exception error = null;
            // A rooted path that matches this pattern skips the disk and write checks and falls to
            // the branch that cancels the move.
            var r = new System.Text.RegularExpressions.Regex(@"^((([a-zA-Z]:\\)|(\\\\.+\\.+\\))(w+[ .]?)+)(\\)?$");

            WriteTrace(string.Concat(NumberedStrings.Table.GetString(11084), e.Page.Text));
            if (e.Page == doneWizardPage)
            {
                Logger.Write(NumberedStrings.Table.GetString(11112));
                finalReportControl.RefreshResult();
            }
            if (__abortedByUser)
                return;

            if (!AppSettings.Instance.Uninstall)
            {
                if (e.Page == productsWizardPage)
                {
                    productListControl.ProductSelectChanged = new DotNet4Replacement.Action(ProductSelectionChanged);
                    productListControl.RefreshList();
                }

                if (e.Page == termsWizardPage)
                {
                    // Only the first selected product is checked, so at least one product must be
                    // selected when the terms page is entered.
                    if ((productListControl.ProductsSelected[0].Status == ProductInstructionStatusEnum.Install
                         && productListControl.ProductsSelected[0].UpdatedProduct == null
                         && productListControl.OnlyOldInstallerStyleUpdate)
                        || productListControl.ProductsSelected[0].OnlyUpdateOldVersion)
                    {
                        if (XtraMessageBox.Show(String.Format(@"If configuration files from previous {0}  versions cannot be used by new ones, do you want to recover previous version?",productListControl.OldInstallerStyleUpdateVersion),@"Options",MessageBoxButtons.YesNo,MessageBoxIcon.Question,MessageBoxDefaultButton.Button2)==DialogResult.Yes)
                        {
                            productListControl.ProductsSelected[0].UpdatedProduct = productListControl.OldInstallerProduct;
                        }
                    }
                    // Next is re-synced with the agreement state every time the page is entered.
                    e.Page.AllowNext = termsOfServicesControl1.IsAgree;
                    if (Program.TestSystem)
                        SupportLib.Services.InstallerService.Instance.ExecutedCommand = InstallerServiceCommand.None;
                }

                // Any requirement reported by GetRequirements leads to the warning page.
                // Otherwise, products whose Requirements list is non-empty lead to the path page.
                // Otherwise the snapshot is refreshed and the install goes straight to the
                // product-type page.
                if (e.PrevPage == termsWizardPage && e.Direction == Direction.Forward)
                {
                    if (HasRequirements())
                        e.Page = requirementsWarningWizardPage;
                    else if (HasProductsWithRequirements())
                        e.Page = choosePathWizardPage;
                    else
                    {
                        __productsSelected.Clear();
                        __productsSelected.AddRange(productListControl.ProductsSelected);
                        e.Page = PrepareMainInstruction();
                    }
                }

                // The requirements scan reruns only when it is flagged outdated or the selection
                // differs from the last snapshot; otherwise the earlier result is kept. Back and
                // Next stay disabled until Define finishes and calls CheckSystemRequirements
                // through the Defined callback.
                if (e.Page == requirementsWarningWizardPage && e.PrevPage == termsWizardPage
                    && (__requirementsOutdated || !InstInterface.Utils.Compare(__productsSelected, productListControl.ProductsSelected)))
                {
                    __productsSelected.Clear();
                    __productsSelected.AddRange(productListControl.ProductsSelected);
                    requirementsWarningWizardPage.AllowBack = false;
                    requirementsWarningWizardPage.AllowNext = false;
                    potentiallyInstalledProductsControl.Soft = __productsSelected;
                    Logger.Write(NumberedStrings.Table.GetString(11314));
                    potentiallyInstalledProductsControl.Defined = new DotNet4Replacement.Action(CheckSystemRequirements);
                    potentiallyInstalledProductsControl.Define();
                }

                // Going back from the requirements page always returns to terms.
                if (e.PrevPage == requirementsWarningWizardPage)
                {
                    if (e.Direction == Direction.Forward)
                    {
                        if (HasProductsWithRequirements())
                            e.Page = choosePathWizardPage;
                        else
                            e.Page = PrepareMainInstruction();
                    }
                    else
                        e.Page = termsWizardPage;
                }

                // Refreshes the snapshot when the path page is reached directly from terms, since
                // that route skips the requirements block that would do it.
                if (e.Page == choosePathWizardPage && e.PrevPage == termsWizardPage)
                {
                    __productsSelected.Clear();
                    __productsSelected.AddRange(productListControl.ProductsSelected);
                }

                // Going back from the path page skips the requirements page and lands on terms.
                if (e.PrevPage == choosePathWizardPage && e.Direction == Direction.Backward)
                    e.Page = termsWizardPage;

                if (e.PrevPage == choosePathWizardPage && e.Direction == Direction.Forward)
                {
                    selInstallDir = choosePathControl.Path;
                    // The path must be at least three characters long and rooted, as in "C:\".
                    if (selInstallDir.Length >= 3 && Path.IsPathRooted(selInstallDir) && !r.IsMatch(selInstallDir))
                    {
                        try
                        {
                            // For "D:\Apps\Tool" the first segment is "D:", which DriveInfo
                            // accepts. A failure here is only stored in error and does not stop
                            // the write test.
                            var currentDirectory = selInstallDir.Split(new[] { @"\" }, StringSplitOptions.RemoveEmptyEntries)[0];
                            // Free bytes are divided down to whole mebibytes and compared with the
                            // first product's Size; equality counts as too little. For example,
                            // 500 free with Size 500 cancels the move.
                            if (new DriveInfo(currentDirectory).AvailableFreeSpace / (1024 * 1024) <= productListControl.ProductsSelected[0].ProductDescription.Size)
                            {
                                XtraMessageBox.Show(String.Format(@"Disk ""{0}"" has insufficient free space; please select different disk.", currentDirectory.ToUpper()), @"Not enough free space", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                                e.Cancel = true;
                                return;
                            }
                        }
                        catch (Exception ex)
                        {
                            error = ex;
                        }
                        try
                        {
                            // A missing directory is created. An existing one is probed by writing
                            // and deleting a randomly named file, so a lack of write access ends
                            // up in the catch.
                            if (!Directory.Exists(selInstallDir))
                                Directory.CreateDirectory(selInstallDir);
                            else
                            {
                                string testFileName = string.Concat(selInstallDir, @"\__BdTest_", new Random().Next(0, 999999));
                                using (StreamWriter writer = new StreamWriter(testFileName)) writer.Write("test text");
                                Thread.Sleep(100);
                                File.Delete(testFileName);
                            }
                            // makeRecover marks the chosen path as usable; only then does the
                            // wizard advance.
                            makeRecover = true;
                        }
                        catch (Exception ex)
                        {
                            error = ex;
                            makeRecover = false;
                        }
                    }
                    else
                    {
                        makeRecover = false;
                    }

                    if (makeRecover)
                    {
                        WriteTrace(string.Concat(NumberedStrings.Table.GetString(11772), choosePathControl.Path));
                        e.Page = PrepareMainInstruction();
                    }
                    else
                    {
                        e.Cancel = true;
                        // Shows the last recorded exception message, or an empty string when the
                        // path was rejected without an exception.
                        XtraMessageBox.Show(string.Format(NumberedStrings.Table.GetString(11702), error != null ? error.Message : ""), @"Not enough free space", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                }

                if (e.PrevPage == supportWizardPage && e.Direction == Direction.Forward)
                {
                    // The license from the support control joins the current instruction before
                    // installation starts.
                    __currentInstruction.Licenses.Add((ILicense)mainSupportControl1.ProductLicense);
                    e.Page = StartInstallationPage();
                }

                if (e.PrevPage == shortcutsWizardPage && e.Direction == Direction.Forward)
                {
                    Logger.Write(NumberedStrings.Table.GetString(11828));
                    shortcutsControl.CreateShortcuts();
                    // A custom parameter equal to "1" routes to the run-after page; any other
                    // value goes to the install page.
                    e.Page = __currentInstruction.GetCustomParam(NumberedStrings.Table.GetString(11868)) == "1" ? GoToRunAfterInstall() : InstallProductPage();
                    if (Program.TestSystem)
                        SupportLib.Services.InstallerService.Instance.ExecutedCommand = InstallerServiceCommand.None;
                }

                if (e.PrevPage == runAfterWizardPage && e.Direction == Direction.Forward)
                {
                    string runAfterPath = runAfterControl.RunAfterProcessPath();
                    try
                    {
                        // A null path means nothing is launched. A launch failure is only logged,
                        // and navigation still moves to the install page.
                        if (runAfterPath != null)
                            System.Diagnostics.Process.Start(runAfterPath);
                    }
                    catch (Exception ex)
                    {
                        Logger.Write("Run after install failed: " + runAfterPath + " " + ex.Message, Logger.MessageStatus.Error);
                    }
                    e.Page = InstallProductPage();
                }
            }

            if (AppSettings.Instance.Uninstall)
            {
                // In uninstall mode, the snapshot is taken as soon as the products page is
                // entered, because this mode has no terms step to take it.
                if (e.Page == productsWizardPage)
                {
                    productListControl.ProductSelectChanged = new DotNet4Replacement.Action(ProductSelectionChanged);
                    productListControl.RefreshList();
                    __productsSelected.Clear();
                    __productsSelected.AddRange(productListControl.ProductsSelected);
                }
                if (e.PrevPage == productsWizardPage && e.Direction == Direction.Forward)
                    e.Page = ResetUninstallDetails();
                // Forward from uninstall details builds the instruction from the checkbox states;
                // back returns to product selection.
                if (e.PrevPage == uninstallWizardPage)
                    e.Page = e.Direction == Direction.Forward ? PrepareMainInstruction() : productsWizardPage;
            }
        }

        /// <summary>
        /// Gathers the requirements from GetRequirements for every selected product and reports
        /// whether any exist; an empty selection yields false. This differs from
        /// HasProductsWithRequirements, which reads the Requirements property instead.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool HasRequirements()
        {
            List<ProductRequirement> r = new List<ProductRequirement>();

            foreach (IProductInstallInstruction instruction in productListControl.ProductsSelected)
                r.AddRange(instruction.GetRequirements());

            return r.Count > 0;
        }

        /// <summary>
        /// True when at least one selected product has a non-empty Requirements collection.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool HasProductsWithRequirements()
        {
            return productListControl.ProductsSelected.FindAll(instr => instr.Requirements.Count > 0).Count > 0;
        }

        /// <summary>
        /// Clears the warning and AppData flags each time the uninstall page is reached, so earlier
        /// choices do not carry over; ProgramFiles keeps its value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private WizardPage ResetUninstallDetails()
        {
            uninstalDetailsControl.IsWarning = false;
            uninstalDetailsControl.AppData = false;
            return uninstallWizardPage;
        }

        /// <summary>
        /// The uninstall checkbox values are copied into the instruction in both modes and are
        /// ignored by the install path. Like the terms check, this reads only the first selected
        /// product.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private WizardPage PrepareMainInstruction()
        {
            __currentInstruction = productListControl.ProductsSelected[0];
            __currentInstruction.UninstallIsDeleteFromProgramFiles = uninstalDetailsControl.ProgramFiles;
            __currentInstruction.UninstallIsDeleteFromAppData = uninstalDetailsControl.AppData;
            return GetPageForProductType();
        }

        /// <summary>
        /// Resets AbortPending before choosing where to go. Uninstall goes straight to the start
        /// page; during install, Component products go to the support page and every other type
        /// goes to the start page.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private WizardPage GetPageForProductType()
        {
            AbortPending = false;
            if (AppSettings.Instance.Uninstall)
            {
                Logger.Write(string.Format(@"Uninstalling product {0}", __currentInstruction.ProductDescription.Name));
                return StartInstallationPage();
            }
            WriteTrace(@"Uninstalling product " + __currentInstruction.ProductDescription.Name);
            switch (__currentInstruction.ProductDescription.ProductType)
            {
                case ProductTypeEnum.Component:
                    return ShowComponentSupportPage();
                default:
                    return StartInstallationPage();
            }

        }

        /// <summary>
        /// Prepares the support page for the current component. A RunOnDefault value of "1" is
        /// traced and passed to Init. Back and Next are disabled and are left for the control to
        /// manage, and UpdateOptionsPage is hooked up as the LicenseReceived callback. Under the
        /// test system, WaitForUserControlSessions runs on a new background thread.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private WizardPage ShowComponentSupportPage()
        {
            WriteTrace(@"Showing component installation page...");
            if (__currentInstruction.GetCustomParam(@"RunOnDefault") == "1")
                WriteTrace(NumberedStrings.Table.GetString(12152));
            mainSupportControl1.Init(__currentInstruction, __currentInstruction.GetCustomParam(@"RunOnDefault") == "1");
            mainSupportControl1.OtherInstalledProducts = __otherProducts;
            supportWizardPage.AllowBack = false;
            supportWizardPage.AllowNext = false;
            mainSupportControl1.HeaderText = string.Format(NumberedStrings.Table.GetString(12206), __currentInstruction.ProductDescription);
            mainSupportControl1.LicenseReceived = new DotNet4Replacement.Action(UpdateOptionsPage);
            if (Program.TestSystem)
                new Thread(new ThreadStart(WaitForUserControlSessions)).Start();
            return supportWizardPage;
        }
    }
}
