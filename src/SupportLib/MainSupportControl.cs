/*
 * Runs a step-by-step licensing flow inside one panel: sign-in, optional demo sale, hardware file,
 * choosing a sale, then fetching the license. Init saves the product and mode, then starts
 * setUserInformation on a worker thread. That thread creates UserOperations, loads saved
 * credentials from the registry, and returns to the UI thread with Invoke to wire the callbacks
 * (setEvents) and show the first page through Reset. Each user action shows loadingPage and starts
 * a new thread that calls a UserOperations method. The matching *Done callback comes back through
 * Invoke and picks the next page from the shared state: userOperations, loggedInPage.LoggedUser,
 * selectedSaleDescription and ProductLicense. The flow ends when ProductLicense is set and
 * LicenseReceived is raised.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Collections.Generic;
using System.IO;
using DevExpress.LookAndFeel;
using System.Resources;
using Microsoft.Win32;

namespace SupportLib
{
    public partial class MainSupportControl : DevExpress.XtraEditors.XtraUserControl
    {
        #region Variables

        /// <summary>
        /// These pages are created once in the constructor and swapped in and out of
        /// integrationPanel by ShowControl, so whatever state they hold (User, IsLoginMode,
        /// LoggedUser) carries over between steps and across Reset.
        /// </summary>
        private readonly AuthorizationControl authorizationPage;
        private readonly DemoAuthorizationControl demoAuthorizationPage;
        private readonly LoadingControl loadingPage;
        private readonly LoggedInControl loggedInPage;
        private readonly SelectSaleControl selectSalePage;

        /// <summary>
        /// Get current product instruction
        /// </summary>
        public InstInterface.IProductInstallInstruction CurrentProduct { get; set; }
        /// <summary>
        /// Dereferences CurrentProduct, so it throws a NullReferenceException until Init (or a
        /// direct assignment) has set a product.
        /// </summary>
        public InstInterface.ProductDescription CurrentProductDescription { get { return CurrentProduct.ProductDescription; } }

        /// <summary>
        /// Chooses between demoAuthorizationPage and authorizationPage in setUserInformation, Reset
        /// and userOperations_GetUserDone.
        /// </summary>
        private bool isDemoWithLicense;
        /// <summary>
        /// Set when a sale is chosen, either automatically when there is a single result or from
        /// selectSalePage. gettingProxifierLicenseKey reads it later; it is cleared each time a
        /// hardware file result arrives.
        /// </summary>
        private SaleDescription selectedSaleDescription;
        /// <summary>
        /// Stays null until the worker thread in setUserInformation creates it, so Initialized is
        /// false and setEvents cannot run before then.
        /// </summary>
        private UserOperations userOperations;
        /// <summary>
        /// Static, so every instance shares it and each constructor overwrites it. It is used as
        /// the caption of every InfoMessage shown here.
        /// </summary>
        public static string ControlName { [System.Diagnostics.DebuggerStepThrough()] get; [System.Diagnostics.DebuggerStepThrough()] set; }

        /// <summary>
        /// Write the embedded resource to a file in a temporary folder
        /// </summary>
        /// <returns>Returns path of the written file</returns>
        [System.Diagnostics.DebuggerStepThrough()]
        private string createHardwareFilePath() {
            // Example: if GetTempPath returns a folder ending in a separator, such as C:\Temp\,
            // tempPath becomes C:\Temp\data and the file is C:\Temp\data\ControlAccessibility.ico.
            // getLicenses later deletes that whole data folder.
            var data = InstResources.ResourcesProvider.GetResource("ControlAccessibility.ico");
            var tempPath = Path.GetTempPath() + "data";
            var fileName = Path.Combine(tempPath, "ControlAccessibility.ico");
            if (!Directory.Exists(tempPath))
                Directory.CreateDirectory(tempPath);
            // WriteAllBytes overwrites any file already at this path, so a file left over from an
            // earlier run is simply replaced.
            File.WriteAllBytes(fileName, data);
            return fileName;
        }

        /// <summary>
        /// True only after setUserInformation has created userOperations and its Init call reported
        /// success.
        /// </summary>
        public bool Initialized { [System.Diagnostics.DebuggerStepThrough()] get { return userOperations != null && userOperations.Initialized; } }
        public bool AccessibilitySelectedDone { [System.Diagnostics.DebuggerStepThrough()] get; [System.Diagnostics.DebuggerStepThrough()] set; }

        /// <summary>
        /// Get or set header text
        /// </summary>
        public string HeaderText
        {
            [System.Diagnostics.DebuggerStepThrough()]
            get { return headerLabel.Text; }
            [System.Diagnostics.DebuggerStepThrough()]
            set { headerLabel.Text = value; }
        }

        /// <summary>
        /// Get or set operation text
        /// </summary>
        public string OperationText {
            [System.Diagnostics.DebuggerStepThrough()]
            get { return operationNameLabel.Text; }
            // Hides the label when the text is null or empty, so Reset in demo mode, which passes
            // string.Empty, leaves only the header line showing.
            [System.Diagnostics.DebuggerStepThrough()]
            set { operationNameLabel.Text = value; operationNameLabel.Visible = !string.IsNullOrEmpty(value); }
        }

        /// <summary>
        /// Get product license
        /// </summary>
        public InstInterface.ILicense ProductLicense { [System.Diagnostics.DebuggerStepThrough()] get; [System.Diagnostics.DebuggerStepThrough()] private set; }
        /// <summary>
        /// Raised on the UI thread once ProductLicense is set and any extra key has been stored. It
        /// may be null, in which case nothing is raised.
        /// </summary>
        public DotNet4Replacement.Action LicenseReceived { [System.Diagnostics.DebuggerStepThrough()] get; [System.Diagnostics.DebuggerStepThrough()] set; }
        /// <summary>
        /// Read only by getOtherInstalledProducts on a worker thread. If it is null, the foreach
        /// throws and the outer catch there logs the error.
        /// </summary>
        public List<InstInterface.ProductDescription> OtherInstalledProducts { [System.Diagnostics.DebuggerStepThrough()] get; [System.Diagnostics.DebuggerStepThrough()] set; }

        #endregion
        #region Constructor

        /// <summary>
        /// The pages are built before InitializeComponent. Until Reset runs, only pictureEdit1 (the
        /// loading image) is visible and the table layout stays hidden.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough()]
        public MainSupportControl()
        {
            authorizationPage = new AuthorizationControl();
            demoAuthorizationPage = new DemoAuthorizationControl();
            loadingPage = new LoadingControl();
            loggedInPage = new LoggedInControl();
            selectSalePage = new SelectSaleControl();

            InitializeComponent();

            ControlName = "Control_Accessibility";

            pictureEdit1.Visible = true;
            mainTableLayoutPanel.Visible = false;

            Load += Controls_Load;
        }

        #endregion
        #region Events

        [System.Diagnostics.DebuggerStepThrough()]
        void Controls_Load(object sender, EventArgs e)
        {
            if (DesignMode)
                return;
        }

        /// <summary>
        /// Each callback is assigned with = rather than +=, so running this again after a second
        /// Init replaces the handlers instead of stacking them. It must run before any page button
        /// can be used, because the handlers call into userOperations. The Done callbacks are
        /// raised from worker threads, which is why each handler wraps its work in Invoke.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough()]
        private void setEvents()
        {
            authorizationPage.ClickAuthorize = AuthorizationPage_Authorize;
            demoAuthorizationPage.ClickAuthorize = DemoAuthorizationPage_Authorize;
            userOperations.GetUserDone = userOperations_GetUserDone;
            userOperations.AddDemoSaleDone = userOperations_AddDemoSaleDone;
            loggedInPage.ClickGetLicense = GetLicenseButton_Click;
            userOperations.CreateHardwareFileDone = userOperations_CreateHardwareFileDone;
            userOperations.GetAvailableSalesDone = userOperations_GetAvailableSalesDone;
            selectSalePage.AccessibilitySelected = SelectSalePage_SaleSelected;
            userOperations.GetLicensesDone = userOperations_GetLicensesDone;
            userOperations.GetProxifierLicenseKeyDone = userOperations_GetProxifierLicenseKeyDone;
        }

        /// <summary>
        /// Stores the sale Id under HKCU\Software\{Locale}\{Name}\{Version}. For example, Locale
        /// "ru", Name "App" and Version "1.0" give Software\ru\App\1.0. The key is opened writable,
        /// or created if it is missing. Any exception is logged and swallowed, so a registry
        /// failure does not stop the license request that follows.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough()]
        private void saveControlAccessibilityInfo(SaleDescription sale) {
            try {
                var keyPath = string.Format(@"Software\{0}\{1}\{2}", CurrentProductDescription.Locale,
                    CurrentProductDescription.Name, CurrentProductDescription.Version);
                using (var key = Registry.CurrentUser.OpenSubKey(keyPath, true) ?? Registry.CurrentUser.CreateSubKey(keyPath)) {
                    if (key != null)
                        key.SetValue("ControlAccessibilityId", sale.Id);
                }
            } catch (Exception exc) {
                InstInterface.Logger.WriteE("Error into saveControlAccessibilityInfo() function. Exception: " + exc);
            }
        }

        /// <summary>
        /// Runs on the thread started by Init. A failed UserOperations.Init only shows a message
        /// and the flow carries on. Saved credentials are read from the registry, or a blank User
        /// is used instead, and ResolveUserLogin runs only when a login is present.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough()]
        private void setUserInformation() {
            userOperations = new UserOperations();
            userOperations.Init();
            if (userOperations.Initialized == false)
                InfoMessage.Show(ErrCode.UnknownError, "Нет соединения с БД", MessageBoxIcon.Error);
            var user = (InstGlobal.UserAuth.User)InstGlobal.UserAuthInfo.GetAuthInfoFromRegistry(CurrentProductDescription.Manufacturer, CurrentProductDescription.Locale, CurrentProductDescription.Name) ?? new InstGlobal.UserAuth.User();
            if (string.IsNullOrEmpty(user.Login) == false)
                userOperations.ResolveUserLogin(user);
            // Everything that touches controls runs inside Invoke, which blocks this worker thread
            // until the UI thread has wired events, filled the page and called Reset.
            Invoke(new MethodInvoker(delegate {
                setEvents();
                if (isDemoWithLicense) {
                    demoAuthorizationPage.User = user;
                    // Login mode is on when a saved login exists. Otherwise the page starts in
                    // registration mode, and DemoAuthorizationPage_Authorize then calls
                    // RegisterDemoUser.
                    demoAuthorizationPage.IsLoginMode = !string.IsNullOrEmpty(user.Login);
                    demoAuthorizationPage.Locale = CurrentProductDescription.Locale;
                } else {
                    authorizationPage.User = user;
                    authorizationPage.Locale = CurrentProductDescription.Locale;
                }
                Reset();
            }));
        }

        [System.Diagnostics.DebuggerStepThrough()]
        public void Init(InstInterface.IProductInstallInstruction product, bool isDemoWithLicense)
        {
            CurrentProduct = product;
            // Must be stored before the thread starts, because setUserInformation reads both
            // CurrentProduct and isDemoWithLicense.
            this.isDemoWithLicense = isDemoWithLicense;
            if (!IsHandleCreated)
                CreateHandle(); // the thread's Invoke runs on the thread that made the handle: this one, not the thread itself
            new System.Threading.Thread(setUserInformation).Start();
        }

        /// <summary>
        /// Текст ошибки установки продукта данного типа.
        /// </summary>
        public static string GetErrorText(InstInterface.ProductTypeEnum productType)
        {
            // Combines the product type with the logger's file name so the message points to the
            // log that holds the details.
            return string.Format("Ошибка установки продукта ({0}). Подробности в журнале {1}", productType, InstInterface.Logger.LogFileName);
        }

        /// <summary>
        /// Страница, показанная сейчас (вход, регистрация, выбор лицензии...).
        /// </summary>
        public System.Windows.Forms.Control GetCurrentUserControl()
        {
            // ShowControl clears the panel before adding a page, so the shown page is always child
            // 0. The result is null after ShowControl was given a null control.
            return integrationPanel.Controls.Count > 0 ? integrationPanel.Controls[0] : null;
        }

        /// <summary>
        /// Работа пользователя со страницей завершена: лицензия получена.
        /// </summary>
        public bool ProcessUserControlSessions()
        {
            // True when this control holds a license or when InstallerService reports that one was
            // received elsewhere.
            return ProductLicense != null || Services.InstallerService.Instance.LicenseReceived;
        }

        /// <summary>
        /// Returns the flow to its first page. Clearing ProductLicense and LoggedUser means a later
        /// GetLicenseButton_Click fails its user check until someone signs in again.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough()]
        public void Reset()
        {
            pictureEdit1.Visible = false;
            mainTableLayoutPanel.Visible = true;
            ProductLicense = null;
            loggedInPage.LoggedUser = null;
            if (isDemoWithLicense) {
                ShowControl(demoAuthorizationPage, string.Empty);
                return;
            }
            ShowControl(authorizationPage, InstResources.ResourcesProvider.GetString("_AddDemoSaleByAdmin"));
        }

        [System.Diagnostics.DebuggerStepThrough()]
        public void ShowControl(System.Windows.Forms.Control control, string operationText)
        {
            OperationText = operationText;
            // Controls.Clear removes the page without disposing it, which keeps the reused page
            // objects alive for the next ShowControl.
            integrationPanel.Controls.Clear();
            if (control != null) {
                integrationPanel.Controls.Add(control);
                // Dock is set after the page is added, so it fills the panel whatever page was
                // shown before.
                control.Dock = DockStyle.Fill;
            }
        }

        /// <summary>
        /// Delete old user license
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough()]
        public void DeleteOldLicense()
        {
            // Goes ahead only when the custom param equals "Delete" exactly; the comparison is
            // case-sensitive. The deletion runs on its own thread and this method returns without
            // waiting for it.
            if (CurrentProduct.GetCustomParam("ControlAccessibilityLicenseForDelete") != "Delete")
            {
                return;
            }
            InstInterface.Logger.Write("Deleted old license file with path: ");
            new System.Threading.Thread(getOtherInstalledProducts).Start();
        }

        [System.Diagnostics.DebuggerStepThrough()]
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion
        #region Proc

        /// <summary>
        /// Shows the loading page first so the UI stays responsive while the lookup runs on a
        /// worker thread. The result comes back through userOperations_GetUserDone.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough()]
        private void AuthorizationPage_Authorize()
        {
            loadingPage.StatusIcon = LoadingControl.IconEnum.Planet;
            ShowControl(loadingPage, InstResources.ResourcesProvider.GetString("_PleaseWaitAuthenticationString"));
            new System.Threading.Thread(authorizationPageSerial_Authorize).Start();
        }

        [System.Diagnostics.DebuggerStepThrough()]
        private void authorizationPageDemoSerial_Authorize()
        {
            var user = demoAuthorizationPage.User;
            userOperations.GetUser(user);
        }

        [System.Diagnostics.DebuggerStepThrough()]
        private void authorizationPageSerial_Authorize()
        {
            // Returns without any callback when the check fails, so nothing replaces the loading
            // page already shown.
            if (Utils.TestHashString() == false) {
                return;
            }
            var user = authorizationPage.User;
            userOperations.GetUser(user);
        }

        [System.Diagnostics.DebuggerStepThrough()]
        private void DemoAuthorizationPage_Authorize()
        {
            // In login mode the hash check runs on the UI thread before the loading page appears,
            // so a failed check leaves the current page in place.
            if (demoAuthorizationPage.IsLoginMode) {
                if (Utils.TestHashString() == false) {
                    return;
                }
                loadingPage.StatusIcon = LoadingControl.IconEnum.Planet;
                ShowControl(loadingPage, InstResources.ResourcesProvider.GetString("_PleaseWaitAuthenticationString"));
                new System.Threading.Thread(authorizationPageDemoSerial_Authorize).Start();
                return;
            }
            // Registration mode shows the loading page with its own fixed text and calls
            // RegisterDemoUser on a new thread.
            loadingPage.StatusIcon = LoadingControl.IconEnum.Planet;
            ShowControl(loadingPage, "Модуль лицензирования поврежден");
            new System.Threading.Thread(authorizationPageDemoRegister).Start();
        }

        [System.Diagnostics.DebuggerStepThrough()]
        private void authorizationPageDemoRegister() {
            userOperations.RegisterDemoUser(
                demoAuthorizationPage.User, CurrentProductDescription.Locale);
        }

        /// <summary>
        /// In demo mode, a successful result saves the credentials, starts old-license deletion and
        /// asks for a demo sale, and the flow continues in userOperations_AddDemoSaleDone.
        /// UserAlreadyExists switches the page to login mode, and any other result shows the error
        /// and resets. In normal mode, success saves the credentials and shows loggedInPage.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough()]
        private void userOperations_GetUserDone(InstGlobal.UserAuth.User user, ErrCode errCode)
        {
            this.Invoke(new MethodInvoker(delegate {
                if (isDemoWithLicense) {
                    // Casting to object forces a reference comparison with null, so no == operator
                    // overload on User is used.
                    if ((object)user != null && errCode == ErrCode.SUCCESS) {
                        InstGlobal.UserAuthInfo.StoreAuthInfoToRegistry(CurrentProductDescription.Manufacturer,
                            CurrentProductDescription.Locale, CurrentProductDescription.Name, user);
                        DeleteOldLicense();
                        // Called inside the Invoke delegate, so it starts from the UI thread
                        // rather than a new worker thread.
                        userOperations.AddDemoSaleForUser(user,
                            CurrentProductDescription.Locale, CurrentProductDescription.TypeID);
                        return;
                    }

                    if (errCode == ErrCode.UserAlreadyExists) {
                        // Set before Reset so that the demo page Reset shows is already in login
                        // mode.
                        demoAuthorizationPage.IsLoginMode = true;
                        Reset();
                        InfoMessage.Show(InstResources.ResourcesProvider.GetString("_UserAlreadyExists"), ControlName, MessageBoxIcon.Information);
                        return;
                    }
                    InfoMessage.Show(errCode, ControlName, MessageBoxIcon.Error);
                    Reset();
                    return;
                }

                if ((object)user == null || errCode != ErrCode.SUCCESS) {
                    InfoMessage.Show(errCode, ControlName, MessageBoxIcon.Error);
                    Reset();
                    return;
                }

                InstGlobal.UserAuthInfo.StoreAuthInfoToRegistry(CurrentProductDescription.Manufacturer,
                    CurrentProductDescription.Locale, CurrentProductDescription.Name, user);
                DeleteOldLicense();
                loggedInPage.LoggedUser = user;
                ShowControl(loggedInPage, InstResources.ResourcesProvider.GetString("_PleaseWaitCheckingLicense"));
            }));
        }

        [System.Diagnostics.DebuggerStepThrough()]
        private void userOperations_AddDemoSaleDone(InstGlobal.UserAuth.User user, bool addDemoResult, ErrCode errCode)
        {
            this.Invoke(new MethodInvoker(delegate {
                // On success the demo user goes straight to loggedInPage; on failure the flow goes
                // back to sign-in.
                if (addDemoResult) {
                    loggedInPage.LoggedUser = user;
                    ShowControl(loggedInPage, InstResources.ResourcesProvider.GetString("_PleaseWaitCheckingLicense"));
                } else {
                    InfoMessage.Show(errCode, ControlName, MessageBoxIcon.Error);
                    Reset();
                }
            }));
        }

        [System.Diagnostics.DebuggerStepThrough()]
        private void GetLicenseButton_Click()
        {
            // Reset sets LoggedUser to null, so this check catches a click made after the flow was
            // reset.
            if (loggedInPage.LoggedUser == null) {
                InfoMessage.Show(InstResources.ResourcesProvider.GetString("_InvalidAuthenticationDataNeedAuthentication"), ControlName, MessageBoxIcon.Error);
                Reset();
                return;
            }
            loadingPage.StatusIcon = LoadingControl.IconEnum.Gears;
            ShowControl(loadingPage, InstResources.ResourcesProvider.GetString("_PleaseWaitSalesMineeteerFindsSale"));
            new System.Threading.Thread(getLicenses).Start();
        }

        /// <summary>
        /// Runs on a worker thread. The icon file is written to a temporary folder and its path is
        /// passed to CreateHardwareFile. The folder is removed in the finally block even if that
        /// call throws. ClickGetLicenseDone is set only when no exception escaped.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough()]
        private void getLicenses() {
            var hardwareFilePath = createHardwareFilePath();
            try {
                userOperations.CreateHardwareFile(hardwareFilePath);
            } finally {
                try {
                    // Deletes the whole data folder recursively, including anything else stored in
                    // it. A failure here is logged and does not stop the method.
                    var directory = Path.GetDirectoryName(hardwareFilePath);
                    if (directory != null && Directory.Exists(directory))
                        Directory.Delete(directory, true);
                } catch (Exception exc) {
                    InstInterface.Logger.Write(string.Format("Error deleting temporary files. Exception: {0}", exc));
                }
            }
            loggedInPage.ClickGetLicenseDone = true;
        }

        /// <summary>
        /// Empty content shows an error and returns to loggedInPage. Otherwise the sale lookup runs
        /// on a new thread, using the content and the user read when that thread starts.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough()]
        private void userOperations_CreateHardwareFileDone(string fileContent)
        {
            this.Invoke(new MethodInvoker(delegate {
                selectedSaleDescription = null;
                if (string.IsNullOrEmpty(fileContent))
                {
                    InfoMessage.Show(InstResources.ResourcesProvider.GetString("_ErrorGettingProductLicense"), ControlName, MessageBoxIcon.Error);
                    ShowControl(loggedInPage, InstResources.ResourcesProvider.GetString("_PleaseWaitCheckingLicense"));
                    return;
                }
                loadingPage.StatusIcon = LoadingControl.IconEnum.Planet;
                ShowControl(loadingPage, InstResources.ResourcesProvider.GetString("_PleaseWaitSalesMineeteerFindsSale"));
                new System.Threading.Thread(() => {
                    userOperations.GetAvailableSales((InstGlobal.UserAuth.User)loggedInPage.LoggedUser, CurrentProductDescription, fileContent);
                }).Start();
            }));
        }

        /// <summary>
        /// Handles the result by count. Zero is turned into CannotActivateThisHardware and falls
        /// through to the error message. One is chosen automatically: it is saved to the registry
        /// and the license is requested. Two or more, for example three, are listed on
        /// selectSalePage for the user to choose from. A non-SUCCESS errCode skips the switch and
        /// shows the error.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough()]
        private void userOperations_GetAvailableSalesDone(List<SaleHardwareAccessibility> accessibilities, ErrCode errCode)
        {
            this.Invoke(new MethodInvoker(delegate {
                if (errCode == ErrCode.SUCCESS) {
                    switch(accessibilities.Count) {
                        case 0:
                            errCode = ErrCode.CannotActivateThisHardware;
                            break;
                        case 1:
                            loadingPage.StatusIcon = LoadingControl.IconEnum.Planet;
                            ShowControl(loadingPage, InstResources.ResourcesProvider.GetString("_PleaseWaitSalesMineeteerFindsSale"));
                            selectedSaleDescription = accessibilities[0].Sale;
                            saveControlAccessibilityInfo(selectedSaleDescription);
                            new System.Threading.Thread(delegate () {
                                // The list is captured by the lambda and read from the worker
                                // thread when the thread starts.
                                userOperations.GetLicenses((InstGlobal.UserAuth.User)loggedInPage.LoggedUser, CurrentProductDescription, accessibilities[0]);
                            }).Start();
                            return;
                        default:
                            if (accessibilities.Count > 1) {
                                selectSalePage.Accessibilities = accessibilities;
                                ShowControl(selectSalePage, InstResources.ResourcesProvider.GetString("_SelectSale"));
                            }
                            return;
                    }
                }
                InfoMessage.Show(errCode, ControlName, MessageBoxIcon.Error);
                ShowControl(loggedInPage, InstResources.ResourcesProvider.GetString("_PleaseWaitCheckingLicense"));
            }));
        }

        /// <summary>
        /// Follows the same steps as the single-sale case in userOperations_GetAvailableSalesDone,
        /// but with the sale the user chose. It is raised by the page itself and does not go
        /// through Invoke.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough()]
        private void SelectSalePage_SaleSelected(SaleHardwareAccessibility accessibility)
        {
            loadingPage.StatusIcon = LoadingControl.IconEnum.Planet;
            ShowControl(loadingPage, InstResources.ResourcesProvider.GetString("_PleaseWaitSalesMineeteerFindsSale"));
            selectedSaleDescription = accessibility.Sale;
            saveControlAccessibilityInfo(selectedSaleDescription);
            new System.Threading.Thread(delegate () {
                userOperations.GetLicenses(loggedInPage.LoggedUser, CurrentProductDescription, accessibility);
            }).Start();
        }

        /// <summary>
        /// A null license shows errCode and returns to loggedInPage. ProductLicense is set before
        /// branching, so ProcessUserControlSessions already returns true while the extra key
        /// request is still pending.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough()]
        private void userOperations_GetLicensesDone(InstInterface.License license, ErrCode errCode)
        {
            this.Invoke(new MethodInvoker(delegate {
                if (license == null)
                {
                    InfoMessage.Show(errCode, ControlName, MessageBoxIcon.Error);
                    ShowControl(loggedInPage, InstResources.ResourcesProvider.GetString("_PleaseWaitCheckingLicense"));
                    return;
                }

                ProductLicense = license;
                // The name of the custom param comes from a resource string. When its value is
                // "Delete", a second key must be fetched before the flow can finish.
                if (CurrentProduct.GetCustomParam(InstResources.ResourcesProvider.GetString("_DemoPropertyName")) == "Delete")
                {
                    loadingPage.StatusIcon = LoadingControl.IconEnum.Planet;
                    ShowControl(loadingPage, InstResources.ResourcesProvider.GetString("_PleaseWaitGettingProductLicense"));
                    new System.Threading.Thread(gettingProxifierLicenseKey).Start();
                    return;
                }

                loadingPage.StatusIcon = LoadingControl.IconEnum.Ok;
                ShowControl(loadingPage, InstResources.ResourcesProvider.GetString("_PleaseWaitSavingProductLicense"));
                if (LicenseReceived != null) {
                    LicenseReceived();
                }
            }));
        }

        [System.Diagnostics.DebuggerStepThrough()]
        private void gettingProxifierLicenseKey() {
            // Uses the sale stored when it was chosen in userOperations_GetAvailableSalesDone or
            // SelectSalePage_SaleSelected.
            userOperations.GetProxifierLicenseKey((InstGlobal.UserAuth.User)loggedInPage.LoggedUser, selectedSaleDescription);
        }

        [System.Diagnostics.DebuggerStepThrough()]
        private void userOperations_GetProxifierLicenseKeyDone(string proxifierKey)
        {
            this.Invoke(new MethodInvoker(delegate {
                // An empty key shows an error and returns to loggedInPage, but ProductLicense
                // stays set from the previous step.
                if (string.IsNullOrEmpty(proxifierKey)) {
                    InfoMessage.Show(InstResources.ResourcesProvider.GetString("_ProxifierKeyIsEmpty"), ControlName, MessageBoxIcon.Error);
                    ShowControl(loggedInPage, InstResources.ResourcesProvider.GetString("_PleaseWaitCheckingLicense"));
                    return;
                }
                // The key is stored on the product as the ProxifierLicenseKey custom param before
                // LicenseReceived is raised, so handlers can already read it.
                CurrentProduct.AddCustomParam("ProxifierLicenseKey", proxifierKey);
                loadingPage.StatusIcon = LoadingControl.IconEnum.Ok;
                ShowControl(loadingPage, InstResources.ResourcesProvider.GetString("_PleaseWaitSavingProductLicense"));
                if (LicenseReceived != null) {
                    LicenseReceived();
                }
            }));
        }

        /// <summary>
        /// Runs on a worker thread started by DeleteOldLicense. For each product it searches
        /// InstallDir and all its subfolders for *.lic files and deletes them. For example, an
        /// InstallDir of C:\App is searched as c:\app.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough()]
        private void getOtherInstalledProducts()
        {
            try
            {
                foreach (var item in OtherInstalledProducts)
                {
                    var licensesPath = item.InstallDir.ToLower();
                    // The catch levels are nested. A file that cannot be deleted is logged and the
                    // next file is tried. A product whose folder cannot be searched is logged and
                    // the next product is tried. The outer catch handles a failure of the loop
                    // itself, such as a null list.
                    try
                    {
                        var licenseFiles = Directory.GetFiles(licensesPath, "*.lic", SearchOption.AllDirectories);
                        foreach (var file in licenseFiles)
                        {
                            try
                            {
                                File.Delete(file);
                            }
                            catch (Exception exc)
                            {
                                InstInterface.Logger.WriteE(string.Format("Ошибка при удалении файла {1}. Exception {0}", exc, file));
                            }
                        }
                    }
                    catch (Exception exc)
                    {
                        InstInterface.Logger.WriteE(string.Format("Ошибка при удалении лицензий продукта {1} по пути {2}. Exception {0}", exc, item, licensesPath));
                    }
                }
            }
            catch (Exception exc)
            {
                InstInterface.Logger.WriteE(string.Format("Ошибка при поиске других установленных продуктов. Exception {0}", exc));
            }
            // Logged whether or not any of the deletions failed.
            InstInterface.Logger.Write("Finish deleting an old license");
        }

        #endregion
    }
}
