/*
 * Activates this machine's hardware with a remote user-area service and saves the resulting
 * license files into the product's licenses folder. ActivateHardwareAndReloadLicenses checks
 * product registration and a two-minute rerun limit, reads the sale id from the current user's
 * registry, and keeps prompting for credentials until the stored ones are accepted or the user
 * cancels. It then asks a UserOperations object to build a hardware file with the Hidgen tool, and
 * the file content arrives in the CreateHardwareFileDone callback. For known hardware the callback
 * downloads and saves the license; for unregistered hardware it hands off to ActivateHardware,
 * which picks the cheapest available sale/hardware combination, runs its operations and saves that
 * license. A splash window shows progress and is disposed before each message box or dialog in the
 * main method.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Xml.XPath;
using SupportLib;
using Utils = SupportLib.Utils;
using InstInterface;
using InstInterface.InstallerActions;
using InstGlobal;
using InstGlobal.SpecialForms;

using InstResources;
using InstGlobal.UserAuth;
using Instructions;
using DotNet4Replacement;
using InstHost.Forms;

namespace InstHost
{
    public class HelperActions
    {
        /// <summary>
        /// Base folder of the product: the startup path with every "\Helper" occurrence removed, so
        /// a helper started from a Helper subfolder resolves to its parent folder.
        /// </summary>
        public static readonly string ProductDir = Application.StartupPath.Replace(@"\Helper", "");
        /// <summary>
        /// Built from the same stripped startup path as ProductDir, so the hardware-id generator is
        /// expected next to the product, not inside Helper.
        /// </summary>
        public static readonly string HidGenPath =
            string.Format(@"{0}\Hidgen.exe", Application.StartupPath.Replace(@"\Helper", ""));

        /// <summary>
        /// Returns false on every early exit, on a cancelled credentials dialog and on any caught
        /// exception. Returns true only when the callback has downloaded a license for
        /// already-registered hardware and saved it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] public static bool ActivateHardwareAndReloadLicenses(string locale, string productName, string version)
        {
            AsyncSplash splash = null;

            try
            {
                UserAreaFunctions.UserAreaLocalization.Localization = locale;

                ProductDescription product;
                List<ProductDescription> products;
                // A failed check and a successful check that yields no product are handled alike:
                // a not-registered message, then false.
                if (!Utils.CheckProductRegistration("RU", locale, productName, version, out product, out products) || product == null)
                {
                    MyMessageBox.ShowMessage(string.Format(Resources.ProductNotRegistered, productName, locale, version), Resources.MessageCaption);
                    return false;
                }


                var now = DateTime.Now;
                var lastExecution = Utils.GetLastLicenseHelperStart("RU", locale, productName, version);
                // Rerun window: if the last start was 90 seconds ago, 90s <= 2m, so the method
                // logs the earliest allowed time (last start + 2m) and returns false. If the clock
                // is earlier than the stored time, the check is skipped and the run proceeds.
                var minimalPeriod = new TimeSpan(0, 2, 0);
                if (now >= lastExecution && now - lastExecution <= minimalPeriod)
                {
                    Logger.WriteW(String.Format(Resources.TimeLimit, lastExecution.Add(minimalPeriod).ToLongTimeString()));
                    Logger.Write("UrlAddButton_Click > ReloadLicense completed");
                    return false;
                }
                // The start time is stored before any work, so a run that fails later still blocks
                // another attempt for two minutes.
                Utils.SetLastLicenseHelperStart("RU", locale, productName, version, now);


                splash = new AsyncSplash(Resources.SearchingSaleId, true, new System.Drawing.Point());
                string saleid = "";
                try
                {
                    // Per-product key under the current user, named from locale, product name and
                    // version.
                    string keyName = string.Format(@"SOFTWARE\CyneRex\{0}-{1}-{2}", locale, productName, version);

                    using (Microsoft.Win32.RegistryKey userKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(keyName))
                    {
                        // A missing key throws and a non-string value fails the cast. Both are
                        // caught below and only logged, which leaves saleid empty.
                        if (userKey != null)
                            saleid = (string)userKey.GetValue("HostLicense");
                        else
                            throw new Exception(string.Format(Resources.ProductNotRegistered, productName, locale, version));
                    }
                }
                catch (Exception ex)
                {
                    Logger.WriteW(Resources.SaleIdReadingException + ex.Message);
                }
                // Covers a missing key, a missing or null HostLicense value and an empty string
                // alike.
                if (string.IsNullOrEmpty(saleid))
                {
                    splash.Dispose();
                    MyMessageBox.ShowMessage(Resources.SaleNotFound, Resources.MessageCaption);
                    return false;
                }

                splash.Message = Resources.SearchingUserArea;
                UserAreaFunctions userArea = UserAreaFunctions.Instance;
                if (!userArea.Initialized)
                {
                    splash.Dispose();
                    MyMessageBox.ShowMessage(Resources.CannotGetAccessToTheUserArea, Resources.MessageCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
                splash.Message = Resources.WaitForDownload;

                userArea.NameOfUsing = "MCManager.2.17.35.0";

                string errorText = "";

                UserOperations uop = new UserOperations();
                // Init is called before the object is used for login resolution and hardware file
                // creation.
                uop.Init();

                User user;
                string userLogin;
                ErrCode errCode;
                // Each pass re-reads credentials from the registry. The loop ends only when a user
                // with a non-empty login and password hash is found and IsUserExists accepts it,
                // which also fills userLogin and errorText.
                while ((user = UserAuthInfo.GetAuthInfoFromRegistry("RU", product.Locale, product.Name)) == null || string.IsNullOrEmpty(user.Login) || string.IsNullOrEmpty(user.PasswordHash) || !userArea.IsUserExists(user.Login, user.PasswordHash, out userLogin, out errorText, out errCode))
                {
                    if (user != null)
                        uop.ResolveUserLogin(user);
                    // The dialog is prefilled with the visible login when a user record existed.
                    // The splash is closed first so it does not cover the dialog, and cancelling
                    // ends the whole method with false.
                    GetAuthCredentials form = new GetAuthCredentials(user == null ? null : user.VisibleLogin, product.Locale, product.Name);
                    splash.Dispose();
                    if (form.ShowDialog() != DialogResult.OK)
                        return false;
                    splash = new AsyncSplash(Resources.WaitForDownload, true, new System.Drawing.Point());
                }
                // For users whose IsZenvalorClub flag is not set, when errorText differs from the
                // current login, the login returned by IsUserExists replaces it and is saved back.
                // A failed save aborts with false.
                if (!user.IsZenvalorClub && errorText != user.Login)
                {
                    user.Login = userLogin;
                    if (!UserAuthInfo.StoreAuthInfoToRegistry("RU", product.Locale, product.Name, user.Login, user.PasswordHash))
                        return false;
                }
                // Captured by the callback below; the method returns whatever value it holds once
                // CreateHardwareFile returns.
                var result = false;
                // Receives the generated hardware file content; an empty or null content is
                // reported as a failure to create the hardware file.
                uop.CreateHardwareFileDone = fileContent =>
                {
                    if (!string.IsNullOrEmpty(fileContent))
                    {
                        SaleDescription sale = new SaleDescription() { Id = saleid };
                        HardwareDescription hardware = userArea.GetHardware(user.Login, user.PasswordHash, sale, fileContent, out errCode);
                        if (errCode == ErrCode.OK)
                        {
                            // A hardware id of "-1" marks hardware not yet registered for this
                            // sale. The callback then returns after ActivateHardware; only its
                            // failure is shown, with the error code as text.
                            if (hardware.Id == "-1")
                            {
                                Logger.Write("HostHelpForm > hardware is not registered yet, activating");
                                if (ActivateHardware(userArea, user, product, fileContent, out errCode))
                                    return;
                                splash.Dispose();
                                MyMessageBox.ShowMessage(string.Format("Cannot activate this hardware: {0}", Utils.ToMessage(errCode)), Resources.MessageCaption);
                                return;
                            }

                            // The license is requested for the product version, the sale read from
                            // the registry and the hardware just returned.
                            InstInterface.License license = userArea.DownloadLiscenseFiles(user.Login, user.PasswordHash, product.Version, sale, hardware, out errCode);
                            if (errCode == ErrCode.OK && license != null)
                            {
                                // Writes the downloaded license into the licenses subfolder of
                                // ProductDir; only a successful save sets result to true.
                                if (new SetLicensesAction()
                                {
                                    CustomSaveDir = ProductDir + @"\licenses",
                                    Licenses = new List<ILicense> { license }
                                }.Do())
                                {
                                    result = true;
                                }
                                else
                                {
                                    splash.Dispose();
                                    MyMessageBox.ShowMessage("Cannot save the license files", Resources.MessageCaption);
                                }
                            }
                            else
                            {
                                splash.Dispose();
                                // An OK error code with a null license is reported as "no license
                                // received" instead of an error message.
                                MyMessageBox.ShowMessage(string.Format(Resources.CannotDownload, errCode == ErrCode.OK ? "no license received" : Utils.ToMessage(errCode)), Resources.MessageCaption);
                            }
                        }
                        else
                        {
                            splash.Dispose();
                            MyMessageBox.ShowMessage(string.Format(Resources.CannotGetAccessToTheUserArea, Utils.ToMessage(errCode)), Resources.MessageCaption);
                        }
                    }
                    else
                    {
                        splash.Dispose();
                        MyMessageBox.ShowMessage(Resources.CannotCreateHardwareFile, Resources.MessageCaption);
                    }
                };
                splash.Message = Resources.CheckingTheConnection;
                // The splash is disposed after this call even if the callback already disposed it.
                uop.CreateHardwareFile(HidGenPath);
                splash.Dispose();
                return result;
            }
            catch (Exception e)
            {
                // The splash may not exist yet if the failure happened before it was created.
                if (splash != null)
                    splash.Dispose();
                MyMessageBox.ShowMessage(string.Format(Resources.UnexpectedExceptionWhileActivating, e.Message), Resources.MessageCaption);
                return false;
            }
        }

        /// <summary>
        /// Returns true only when a combination was activated and its license saved; on failure
        /// errCode carries the reason, which becomes CannotActivateThisHardware when no combination
        /// is available.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] static bool ActivateHardware(UserAreaFunctions userArea, User user, ProductDescription product, string fileContent, out ErrCode errCode)
        {
            // Every sale the user holds for this product is a candidate; a failed query ends
            // activation with that error code.
            List<SaleDescription> sales = userArea.GetSalesForUser(user.Login, user.PasswordHash, product, out errCode);

            if (errCode != ErrCode.OK)
                return false;

            // Pairs each sale with the hardware record the service returns for it. The first
            // failing lookup aborts the whole activation, and Add throws if the same sale key
            // appears twice.
            Dictionary<SaleDescription, HardwareDescription> dictionary = new Dictionary<SaleDescription, HardwareDescription>();
            foreach (SaleDescription sale in sales)
            {
                HardwareDescription result = userArea.GetHardware(user.Login, user.PasswordHash, sale, fileContent, out errCode);
                if (errCode != ErrCode.OK)
                {
                    return false;
                }
                dictionary.Add(sale, result);
            }
            List<SaleHardwareAccessibility> list = new List<SaleHardwareAccessibility>();
            foreach (KeyValuePair<SaleDescription, HardwareDescription> keyValuePair in dictionary)
            {
                list.Add(new SaleHardwareAccessibility
                {
                    User = user,
                    Sale = keyValuePair.Key,
                    Hardware = keyValuePair.Value
                });
            }
            Logger.Write("HostHelpForm > 1252 > SaleHardwareCombinationForm DO NOT show");

            License license = null;
            foreach (SaleHardwareAccessibility saleHardwareAccessibility in list)
            {
                // DefineOperations runs on every combination before the IsAvailable filter below
                // reads them.
                saleHardwareAccessibility.DefineOperations();
            }

            List<SaleHardwareAccessibility> list2 = list.FindAll(item => item.IsAvailable);
            // Also reached when the user has no sales; errCode is OK here from the lookups, so it
            // is set explicitly.
            if (list2.Count == 0)
            {
                Logger.Write("HostHelpForm > 1263 > LicenseActivationForm NOT activateLicense");
                errCode = ErrCode.CannotActivateThisHardware;
                return false;
            }
            // Ascending by Cost: costs 5, 2 and 9 sort to 2, 5, 9, so the cheapest available
            // combination is the one executed.
            list2.Sort((item1, item2) => item1.Cost - item2.Cost);
            var first = list2.First<SaleHardwareAccessibility>();
            Logger.Write("HostHelpForm > executing sale operations");
            if (!first.ExecuteOperations())
            {
                errCode = first.ErrorCode;
                return false;
            }
            // The product version is set after the operations succeed and before licenses are
            // requested for the combination.
            first.ProductVersion = product.Version;
            Logger.Write("HostHelpForm > 1240 > LicenseActivationForm actvateLicense");

            license = (License)first.GetLicensesForThisAccessibility();

            // No license after successful operations is reported through the combination's own
            // ErrorCode.
            if (license == null)
            {
                errCode = first.ErrorCode;
                return false;
            }

            Logger.Write("HostHelpForm > saving license");
            // Saved to the same licenses folder as the download path in the main method; a failed
            // save shows a message and returns false.
            var ok = new SetLicensesAction { CustomSaveDir = ProductDir + @"\licenses", Licenses = new List<ILicense> { license } }.Do();
            if (!ok)
                MyMessageBox.ShowMessage("Cannot save the license files", Resources.MessageCaption);

            return ok;
        }
    }
}
