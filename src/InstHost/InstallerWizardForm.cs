/*
 * Defines the main installer wizard form and how its pages, controls and installer service
 * commands work together. The constructor creates the product lists and builds the designer
 * components. It then wires wizard, control and service events, hides some pages, and passes the
 * same list instances to the product list and final report controls. On Load, instruction
 * assemblies from the base directory and then the host assembly are scanned. If no instruction is
 * found, an error is shown and the form closes. Service commands from another thread step the
 * wizard or close the form by marshalling onto the UI thread. The helpers start installation on a
 * background thread or prepare uninstallation.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.LookAndFeel;
using InstInterface;
using DevExpress.XtraWizard;
using System.Collections.Generic;
using System.Threading;
using System.IO;
using System.Reflection;
using System.Resources;
using SupportLib;
using SupportLib.Services;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraEditors.Controls;

namespace InstHost
{
    /// <summary>
    /// Summary description for InstallerWizardForm.
    /// </summary>
    public partial class InstallerWizardForm : DevExpress.XtraEditors.XtraForm, IProductInstallInstructionProcessor
    {
        #region ---------------- Private fields ----------------
        private System.ComponentModel.IContainer components;
        private MyWizardControl wizardControl1;

        private CompletionWizardPage  doneWizardPage;
        private WizardPage installWizardPage;
        private WelcomeWizardPage welcomeWizardPage1;
        private PanelControl panelControl1;
        private WizardPage productsWizardPage;
        private WizardPage requirementsWarningWizardPage;
        private WizardPage termsWizardPage;
        private WizardPage choosePathWizardPage;
        private WizardPage detailsWizardPage;
        private WizardPage supportWizardPage;
        private WizardPage shortcutsWizardPage;
        private ProductListControl productListControl;
        private RequirementsControl potentiallyInstalledProductsControl;
        private FilesOperationsControl filesOperationsControl1;
        private FinalReportControl finalReportControl;
        private TableLayoutPanel tableLayoutPanel1;
        private LabelControl labelControl1;
        private LabelControl labelControl2;
        /// <summary>
        /// The first instruction found by ProcessAssembly. It stays null until LoadSoftInstructions
        /// finds one.
        /// </summary>
        private IProductInstallInstruction __activeInstruction;
        /// <summary>
        /// These lists are created once in the constructor and handed by reference to
        /// finalReportControl, so items added later show up there without reassignment.
        /// </summary>
        private readonly List<IProductInstallInstruction> __productsSelected;
        private readonly List<IProductInstallInstruction> __productsInstalled;
        private readonly List<IProductInstallInstruction> __productsRemoved;
        private readonly List<IProductInstallInstruction> __productsUpdated;
        /// <summary>
        /// Shared with productListControl.OtherProducts and filled by ProcessAssembly with other
        /// registered versions of the product.
        /// </summary>
        private readonly List<ProductDescription> __otherProducts;
        private ShortcutsControl shortcutsControl;
        private SupportLib.MainSupportControl mainSupportControl1;
        private ChoosePathControl choosePathControl;
        private bool __skinActivated;
        private bool __loadingFailed;
        /// <summary>
        /// The instruction that StartInstallationPage and CheckCanContinueInstallation act on. It
        /// must be set before either runs.
        /// </summary>
        private IProductInstallInstruction __currentInstruction;
        private Thread __icoLoaderThread = null;

        private string __InstallPath;
        private string __ChosenPath;
        private DefaultLookAndFeel defaultLookAndFeel1;
        private string __licenseTerms;
        private WizardPage runAfterWizardPage;
        private RunAfterControl runAfterControl;
        private WizardPage selectSkinWizardPage;
        private bool mbLoadFromInternet = false;
        private bool mbOverwriteFiles = false;
        private SelectSkinControl selectSkinControl;
        private WizardPage testingWizardPage;
        private TestInstalledSoftwareControl testInstalledSoftwareControl;
        private UninstalDetailsControl uninstalDetailsControl;
        private WizardPage uninstallWizardPage;
        private TermsOfServicesControl termsOfServicesControl1;

        private InstallerWizardForm.TestingStateEnum __testingState;
        #endregion


        public string InstallPath
        {
            get { return __InstallPath; }
            set { __InstallPath = value; }
        }

        public string ChosenPath
        {
            get { return __ChosenPath; }
            set { __ChosenPath = value; }
        }

        private string LicenseTerms
        {
            get { return __licenseTerms; }
            set { __licenseTerms = value; }
        }

        public List<IProductInstallInstruction> NeedLicenseProducts
        {
            get
            {
                // FindAll returns a new list with only the selected products that have a
                // ProductToInstall whose distribution type is not Download. Entries with no
                // ProductToInstall are left out.
                return productListControl.ProductsSelected.FindAll(
                    delegate(IProductInstallInstruction instr)
                    {
                        return instr.ProductToInstall != null ? instr.ProductToInstall.DistributionType != DistributionTypes.Download : false;
                    }
                    );
            }
        }

        public bool IsAbortedByUser { get; set; }

        public bool AbortPending { get; set; }

        #region ------------- Constructor -------------
        public InstallerWizardForm()
        {
            
            Sys.init_pack();

            __productsSelected = new List<IProductInstallInstruction>();
            __productsInstalled = new List<IProductInstallInstruction>();
            __productsUpdated = new List<IProductInstallInstruction>();
            __productsRemoved = new List<IProductInstallInstruction>();
            __otherProducts = new List<ProductDescription>();
            __skinActivated = true;

            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // Sets the user area localization to "ru" before any page is shown.
            initUserArea();

            // Closing the form and pressing Cancel in the wizard both go through OnFormClosing.
            this.Closing += new System.ComponentModel.CancelEventHandler(OnFormClosing);

            wizardControl1.SelectedPageChanging += new WizardPageChangingEventHandler(SelectPageWasChanged);
            wizardControl1.CancelClick += new CancelEventHandler(OnFormClosing);
            wizardControl1.FinishClick += new CancelEventHandler(OnFinishClick);

            InstallerService.OnCommand += new EventHandler<ServiceCommandArgs>(ProcessInstallerServiceRequest);
            // OnCommand is reached through the type, not an instance. Unsubscribing on dispose
            // stops the service from calling into a disposed form. A new delegate for the same
            // method on the same instance compares equal, so the removal matches the subscription.
            Disposed += (sender, e) => InstallerService.OnCommand -= new EventHandler<ServiceCommandArgs>(ProcessInstallerServiceRequest);

            // The path page starts hidden and cannot be cancelled. The testing page starts hidden
            // and cannot go back.
            SetAllowCancel(choosePathWizardPage, false);
            SetPageVisible(choosePathWizardPage, false);
            SetAllowCancel(detailsWizardPage, false);

            testingWizardPage.AllowBack = false;
            SetPageVisible(testingWizardPage, false);

            testInstalledSoftwareControl.TestButtonClicked += new EventHandler(WatingForTestThreading);
            testInstalledSoftwareControl.TestFinished += new EventHandler(testInstalledSoftwareControl_TestFinished);
            testInstalledSoftwareControl.SkipButtonClicked += new EventHandler(OnGoToFinalPageClick);
            termsOfServicesControl1.IsAgreeChanged += new EventHandler(termsOfServicesControl1_IsAgreeChanged);

            SetAllowCancel(doneWizardPage, false);
            SetAllowNext(doneWizardPage, false);

            productListControl.OtherProducts = __otherProducts;
            // __activeInstruction is still null here, so InstallerWizardForm_Load repeats these
            // calls once instructions are loaded.
            FillProductList(productListControl, __activeInstruction);
            finalReportControl.ProductsLoaded = new List<IProductInstallInstruction> { __activeInstruction };
            finalReportControl.ProductsSelected = __productsSelected;
            finalReportControl.ProductsInstalled = __productsInstalled;
            finalReportControl.ProductsUpdated = __productsUpdated;
            finalReportControl.ProductsRemoved = __productsRemoved;

            // Writes an empty entry to the log only.
            WriteTrace("");
        }
        #endregion

        /// <summary>
        /// The handler may run on a service thread, so page changes and closing are marshalled to
        /// the UI thread. Step and Finish are tested separately, not as alternatives.
        /// </summary>
        void ProcessInstallerServiceRequest(object sender, ServiceCommandArgs e)
        {
            if (e.Command == InstallerServiceCommand.Step)
            {
                try
                {
                    WizardPageCollection pages = wizardControl1.Pages;
                    BaseWizardPage p = wizardControl1.SelectedPage;
                    int index = pages.IndexOf(p);

                    // Steps only when a next page exists. For example, with 5 pages and index 4
                    // selected, nothing happens.
                    if (index >= 0 && index + 1 < pages.Count)
                    {
                        // Invoke blocks until the page change has run on the UI thread.
                        this.Invoke(new MethodInvoker(delegate()
                            {
                                wizardControl1.SelectedPage = wizardControl1.Pages[index + 1];
                            }));
                    }
                }
                catch (Exception ex)
                {

                    Logger.Write("Step failed: " + ex.ToString());
                }
            }

            if (e.Command == InstallerServiceCommand.Finish)
            {
                try
                {
                    // Clears the executed command before closing, so the same Finish is not seen
                    // as still pending.
                    InstallerService.Instance.ExecutedCommand = InstallerServiceCommand.None;

                    Thread.Sleep(500);
                    
                    // BeginInvoke queues the close without waiting, so the service thread returns
                    // before the form's closing handlers run.
                    this.BeginInvoke(new MethodInvoker(delegate()
                    {
                        this.Close();
                    }));
                }
                catch (Exception)
                {
                    Logger.Write("Close failed");
                }
            }

        }


        #region [] private void InstallerWizardForm_Load(object sender, System.EventArgs e)

        private void InstallerWizardForm_Load(object sender, System.EventArgs e)
        {
            // Skips loading assemblies and showing dialogs when the form is hosted in the
            // designer.
            if (this.DesignMode)
                return;

            LoadSoftInstructions();

            UserAreaFunctions.Instance.NeedTraceRequests = Program.NeedTraceRequests;

            // No instruction was found in any assembly. The splash screen is closed first so the
            // error box is not hidden behind it.
            if (__activeInstruction == null)
            {
                Program.CloseSplashScreen();

                Logger.Write(AssemblyLoader.LoadingErrors);

                DevExpress.XtraEditors.XtraMessageBox.Show(AssemblyLoader.LoadingErrors,
                    "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);

                // Records the loading failure in a flag before the form is asked to close.
                __loadingFailed = true;

                this.Close();
            }

            SelectCase();

            FillProductList(productListControl, __activeInstruction);
            finalReportControl.ProductsLoaded = new List<IProductInstallInstruction> { __activeInstruction };

            Program.CloseSplashScreen();
        }

       
        #endregion

        public void LoadSoftInstructions()
        {
            // ProcessAssembly matches types by the full name built from these two strings, so they
            // must match the interface's actual namespace and name.
            string interfaceNamespace = "InstInterface";
            string interfaceName = "IProductInstallInstruction";

            string archDir = AppDomain.CurrentDomain.BaseDirectory;
            WriteTrace(archDir);

            // Only files matching AssemblyLoader.LinkName + ".dll" in the application base
            // directory are considered.
            string[] fileNames =
                    Directory.GetFiles(archDir, AssemblyLoader.LinkName + ".dll");

            for (int i = 0; i < fileNames.Length; i++)
            {
                string file = fileNames[i];
                try
                {
                    Assembly __fileAssembly;

                    try
                    {
                        __fileAssembly = Assembly.LoadFile(file);
                    }
                    catch (Exception ex)
                    {
                        // A file that cannot be loaded is logged and skipped, and the remaining
                        // files are still tried.
                        Logger.Write("Loading of '" + file + "' failed" + ex, Logger.MessageStatus.Critical);
                        continue;
                    }

                    ProcessAssembly(__fileAssembly, interfaceNamespace, interfaceName);
                }

                catch (Exception ex)
                {


                    Logger.Write("Loading of product failed" + ex, Logger.MessageStatus.Critical);

                    // Errors raised while processing a loaded assembly are logged and reported per
                    // file without stopping the loop.
                    MessageBox.Show("Opening of '" + file + "' failed", "Error",
                                MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);

                }
            }

            try
            {
                Assembly __currentsAssembly = Assembly.GetExecutingAssembly();

                // The host assembly is scanned last. ProcessAssembly keeps the first instruction
                // it finds, so an instruction from a DLL takes precedence over one built into the
                // host.
                ProcessAssembly(__currentsAssembly, interfaceNamespace, interfaceName);

                // Throwing sends the no-instruction case into the same logging and message box as
                // a real failure.
                if (__activeInstruction == null)
                    throw new Exception("");
            }
            catch (Exception ex)
            {
                Logger.Write("Loading of product failed" + ex, Logger.MessageStatus.Critical);

                DevExpress.XtraEditors.XtraMessageBox.Show("Loading of product failed", "Error",
                    MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }

        }

        #region ---------------- Wizard helpers ----------------
        /// <summary>
        /// Set to true by StartInstallationPage just before the install thread starts.
        /// </summary>
        private bool __installRunning;
        private bool __abortedByUser;
        private bool __requirementsOutdated;
        private Thread __testThread;
        /// <summary>
        /// The instructions that SetUninstallInstructions updates. It must be non-null when that
        /// method runs.
        /// </summary>
        private List<IProductInstallInstruction> _productInstallInstructions;
        private bool isCloudWin = false;

        private string PackageName { get; set; }

        private bool EnableCancel
        {
            // Write-only. It applies to whichever page is selected at the time of the call.
            set { SetAllowCancel(wizardControl1.SelectedPage, value); }
        }

        public enum TestingStateEnum
        {
            NotStarted,
            Started,
            Finished
        }

        private static void WriteTrace(string text)
        {
            // LogOnly status writes the text to the log without any user-facing message.
            Logger.Write(text, Logger.MessageStatus.LogOnly);
        }

        private static void SetAllowCancel(BaseWizardPage page, bool allow)
        {
            page.AllowCancel = allow;
        }

        private static void SetAllowNext(BaseWizardPage page, bool allow)
        {
            page.AllowNext = allow;
        }

        private static void SetPageVisible(BaseWizardPage page, bool visible)
        {
            page.Visible = visible;
        }

        private void initUserArea()
        {
            UserAreaFunctions.UserAreaLocalization.Localization = "ru";
        }

        private void FillProductList(ProductListControl list, IProductInstallInstruction instruction)
        {
            // Passes the loaded instruction and the shared updated-products list to the list
            // control.
            list.ProductLoaded = instruction;
            list.ProductsUpdated = __productsUpdated;
        }

        /// <summary>
        /// Запускает установку (или удаление) текущего продукта и возвращает страницу хода установки.
        /// </summary>
        private WizardPage StartInstallationPage()
        {
            IProductInstallInstruction instruction = __currentInstruction;
            instruction.Processor = this;
            // The data directory is set to the current user's application-data folder plus the
            // product name, before either the uninstall or the install branch runs.
            DataManager.DataDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), instruction.ProductDescription.Name);
            if (AppSettings.Instance.Uninstall)
            {
                // In uninstall mode only the current instruction is passed, with an empty second
                // array and a condition that always returns true. No install thread is started.
                InitializeUninstallInstructions(new[] { instruction }, new IProductInstallInstruction[0], () => true);
                return installWizardPage;
            }

            Logger.Write("Starting installation of " + instruction.ProductDescription.Name);
            // InstallPath and ChosenPath both take the path entered on the choose-path page at the
            // moment installation starts.
            InstallPath = ChosenPath = choosePathControl.Path;
            __installRunning = true;
            // Install runs on a new thread so the UI stays responsive. The progress page is
            // returned immediately, while installation is still running.
            new Thread(instruction.Install).Start();
            return installWizardPage;
        }

        /// <summary>
        /// Удалять ли вместе с продуктами данные пользователя (выбор на странице удаления).
        /// </summary>
        private void SetUninstallInstructions()
        {
            // Copies the application-data checkbox from the uninstall page onto each instruction.
            foreach (IProductInstallInstruction instruction in _productInstallInstructions)
                instruction.UninstallIsDeleteFromAppData = uninstalDetailsControl.AppData;
        }

        /// <summary>
        /// Проверка и обработка установленных продуктов (TestInstalledSoftwareControl.Initialize) завершена.
        /// </summary>
        private void testInstalledSoftwareControl_TestFinished(object sender, EventArgs e)
        {
            // Forwards the test control's state, the service's last executed command and the
            // support control to the shared state handler.
            OnInstallerStateChanged(testInstalledSoftwareControl.State, InstallerService.Instance.ExecutedCommand, mainSupportControl1);
        }

        /// <summary>
        /// Установка обновляет уже установленный продукт.
        /// </summary>
        private bool CheckCanContinueInstallation()
        {
            // True only when the current instruction has an UpdatedProduct; a fresh install
            // returns false.
            return __currentInstruction.UpdatedProduct != null;
        }
        #endregion
    }
}
