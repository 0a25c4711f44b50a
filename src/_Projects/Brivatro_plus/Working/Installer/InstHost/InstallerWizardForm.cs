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
        private MyWizardControl wCMain;

        private CompletionWizardPage  wpSuccess;
        private WizardPage wpFileOperations;
        private WelcomeWizardPage wpWelcome;
        private PanelControl panelControl1;
        private WizardPage wpProducts;
        private WizardPage wpRequirements;
        private WizardPage wpLicenseAgreement;
        private WizardPage wpPath;
        private WizardPage wpRun;
        private WizardPage wpReport;
        private WizardPage wpUninstallWelcomePage;
        private ProductListControl ctlProductList;
        private RequirementsControl ctlRequirements;
        private FilesOperationsControl ctlFileOperations;
        private FinalReportControl ctlFinalReport;
        private TableLayoutPanel tableLayoutPanel1;
        private LabelControl lbSuccess3;
        private LabelControl lbSuccess2;
        private IProductInstallInstruction __activeInstruction;
        private readonly List<IProductInstallInstruction> __productsSelected;
        private readonly List<IProductInstallInstruction> __productsInstalled;
        private readonly List<IProductInstallInstruction> __productsRemoved;
        private readonly List<IProductInstallInstruction> __productsUpdated;
        private readonly List<ProductDescription> __otherProducts;
        private ShortcutsControl ctlPhotoShortcut;
        private SupportLib.MainSupportControl msCommonSupportPage;
        private ChoosePathControl ctlChoosePath;
        private bool __skinActivated;
        private bool __loadingFailed;
        private IProductInstallInstruction __currentInstruction;
        private Thread __icoLoaderThread = null;

        private string __InstallPath;
        private string __ChosenPath;
        private DefaultLookAndFeel defaultLookAndFeel1;
        private string __licenseTerms;
        private WizardPage wpRunAfter;
        private RunAfterControl ctlRunAfter;
        private WizardPage wpSkinSelect;
        private bool mbLoadFromInternet = false;
        private bool mbOverwriteFiles = false;
        private SelectSkinControl skinSelectControl;
        private WizardPage wpTest;
        private TestInstalledSoftwareControl TestInstalledControl;
        private UninstalDetailsControl ctlUninstallDetails;
        private WizardPage wpUninstallPage;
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
                return ctlProductList.ProductsSelected.FindAll(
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

            initUserArea();

            this.Closing += new System.ComponentModel.CancelEventHandler(TestInstaller_Closing);

            wCMain.SelectedPageChanging += new WizardPageChangingEventHandler(wcMain_SelectedPageChanging);
            wCMain.CancelClick += new CancelEventHandler(wCMain_CancelClick);
            wCMain.FinishClick += new CancelEventHandler(wCMain_FinishClick);

            InstallerService.OnCommand += new EventHandler<ServiceCommandArgs>(ProcessInstallerServiceRequest);

            SetAllowCancel(wpPath, false);
            SetPageVisible(wpPath, false);
            SetAllowCancel(wpRun, false);

            wpTest.AllowBack = false;
            SetPageVisible(wpTest, false);

            TestInstalledControl.TestButtonClicked += new EventHandler(TestInstalledControl_TestButtonClicked);
            TestInstalledControl.TestFinished += new EventHandler(TestInstalledControl_TestFinished);
            termsOfServicesControl1.AcceptChanged += new EventHandler(termsOfServicesControl1_AcceptChanged);

            SetAllowCancel(wpSuccess, false);
            SetAllowNext(wpSuccess, false);

            ctlProductList.OtherProducts = __otherProducts;
            FillProductList(ctlProductList, __activeInstruction);
            ctlFinalReport.ProductsLoaded = new List<IProductInstallInstruction> { __activeInstruction };
            ctlFinalReport.ProductsSelected = __productsSelected;
            ctlFinalReport.ProductsInstalled = __productsInstalled;
            ctlFinalReport.ProductsUpdated = __productsUpdated;
            ctlFinalReport.ProductsRemoved = __productsRemoved;

            WriteTrace("");
        }
        #endregion

        void ProcessInstallerServiceRequest(object sender, ServiceCommandArgs e)
        {
            if (e.Command == InstallerServiceCommand.Step)
            {
                try
                {
                    WizardPageCollection pages = wCMain.Pages;
                    BaseWizardPage p = wCMain.SelectedPage;
                    int index = pages.IndexOf(p);

                    if (index >= 0 && index + 1 < pages.Count)
                    {
                        this.Invoke(new MethodInvoker(delegate()
                            {
                                wCMain.SelectedPage = wCMain.Pages[index + 1];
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
                    Program.InstallerService.InstallerCommand = InstallerServiceCommand.None;

                    Thread.Sleep(500);
                    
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


        #region [] private void TestInstaller_Load(object sender, System.EventArgs e)

        private void TestInstaller_Load(object sender, System.EventArgs e)
        {
            if (this.DesignMode)
                return;

            LoadSoftInstructions();

            UserAreaFunctions.Instance.NeedTraceRequests = Program.NeedTraceRequests;

            if (__activeInstruction == null)
            {
                HideSplashScreen();

                Logger.Write(AssemblyLoader.LoadingErrors);

                DevExpress.XtraEditors.XtraMessageBox.Show(AssemblyLoader.LoadingErrors,
                    "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);

                __loadingFailed = true;

                this.Close();
            }

            SelectCase();

            FillProductList(ctlProductList, __activeInstruction);
            ctlFinalReport.ProductsLoaded = new List<IProductInstallInstruction> { __activeInstruction };

            HideSplashScreen();
        }

       
        #endregion

        public void LoadSoftInstructions()
        {
            string instructionTypeName = "";
            string instructionMemberName = "";

            string archDir = AppDomain.CurrentDomain.BaseDirectory;
            WriteTrace("" + archDir);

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
                    catch
                    {
                        continue;
                    }

                    FindInstructionInAssembly(__fileAssembly, instructionTypeName, instructionMemberName);
                }

                catch (Exception ex)
                {


                    Logger.Write("Loading of product failed" + ex, Logger.MessageStatus.Critical);

                    MessageBox.Show("Opening of '" + file + "' failed", "Error",
                                MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);

                }
            }

            try
            {
                Assembly __currentsAssembly = Assembly.GetExecutingAssembly();

                FindInstructionInAssembly(__currentsAssembly, instructionTypeName, instructionMemberName);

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

    }
}
