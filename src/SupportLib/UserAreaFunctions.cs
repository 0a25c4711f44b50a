/*
 * Wraps a single WebServiceFunctions client in one shared instance and turns its string replies
 * into typed results plus an ErrCode out value. Most calls split the reply on ':' and compare the
 * first field with SuccessStatus; on failure the second field goes through Utils.ToErrCode. The
 * two sale lookups parse an XML envelope instead. Many methods store the login and password they
 * receive, and ReportBug later sends whichever pair was stored last. The static constructor builds
 * the instance and reads UserAreaLocalization.Localization at that moment, so set it before the
 * first use of Instance.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Globalization;
using InstInterface;
using System.Windows.Forms;

namespace SupportLib
{
    // Offers user's calls
    public partial class UserAreaFunctions
    {
        /// <summary>
        /// Assigned once by the static constructor and handed out by Instance, so every caller
        /// shares one client and one stored credential pair.
        /// </summary>
        private static UserAreaFunctions instance;
        private readonly WebServiceFunctions webService;
        /// <summary>
        /// Holds the most recently passed login and password for ReportBug. Both stay null until a
        /// credential-storing method has run.
        /// </summary>
        private string userLogin;
        private string userPass;

        public string NameOfUsing
        {
            get { return webService.NameOfUsing; }
            set { webService.NameOfUsing = value; }
        }

        public bool NeedTraceRequests
        {
            get { return webService.NeedTraceRequests; }
            set { webService.NeedTraceRequests = value; }
        }

        public bool Initialized
        {
            // Checks for null before asking the client whether its Init finished.
            get { return webService != null && webService.Initialized; }
        }

        /// <summary>
        /// Creates the client and runs Init with the localization value current at that moment. The
        /// constructor is protected, so outside code reaches the object only through Instance or a
        /// subclass.
        /// </summary>
        protected UserAreaFunctions()
        {
            webService = new WebServiceFunctions();
            webService.Init(UserAreaLocalization.Localization);
        }

        /// <summary>
        /// Runs once, before the first access to Instance, so the shared object exists before any
        /// call.
        /// </summary>
        static UserAreaFunctions()
        {
            instance = new UserAreaFunctions();            
        }
        public static UserAreaFunctions Instance { get { return instance; } }

        /// <summary>
        /// Reply format is status:userId:hiddenLogin. For example, a reply whose first field equals
        /// SuccessStatus and whose second and third fields are A and B yields userId A and
        /// hiddenLogin B. A reply with fewer than two fields returns false with errCode still None,
        /// so that case is indistinguishable from a refusal by errCode alone.
        /// </summary>
        public bool IsUserExists(string login, string password,
            out string userId, out string hiddenLogin, out ErrCode errCode)
        {
            this.userLogin = login;
            this.userPass = password;
            userId = null;
            hiddenLogin = null;
            // There is no try/catch. A non-string reply fails the cast, a null reply fails at
            // Split, and either exception reaches the caller.
            object o = webService.IsUserExists(login, password);
            errCode = ErrCode.None;
            string[] values = ((string)o).Split(new char[] { ':' });
            if (values.Length < 2)
                return false;
            if (values[0] != SuccessStatus)
            {
                errCode = Utils.ToErrCode(values[1]);
                return false;
            }
            userId = values[1];
            hiddenLogin = values[2];
            return true;
        }

        /// <summary>
        /// Returns the second field on success and null otherwise. Unlike most methods here, it
        /// leaves the stored credentials untouched.
        /// </summary>
        public string ResolveUserLogin(string login, out ErrCode errCode)
        {
            object o = webService.ResolveUserLogin(login);
            errCode = ErrCode.None;
            string[] values = ((string)o).Split(new char[] { ':' });
            if (values.Length < 2)
                return null;
            if (values[0] != SuccessStatus)
            {
                errCode = Utils.ToErrCode(values[1]);
                return null;
            }
            return values[1];
        }

        /// <summary>
        /// Failures return empty strings, not null. The success fields come in a different order
        /// from IsUserExists: hiddenLogin is second, userId third and the locale name fourth.
        /// </summary>
        public string RegisterDemoUser(string login, string locale, string hash,
            out string userId, out string hiddenLogin, out ErrCode errCode)
        {
            object o = webService.RegisterDemoUser(login, locale, hash);
            errCode = ErrCode.None;
            string locName = String.Empty;
            userId = String.Empty;
            hiddenLogin = String.Empty;
            string[] values = ((string)o).Split(new char[] { ':' });
            if (values.Length <2)
                return locName;
            if (values[0] != SuccessStatus)
            {
                errCode = Utils.ToErrCode(values[1]);
                return locName;                
            }
            hiddenLogin = values[1];
            userId = values[2];
            locName = values[3];
            return locName;
        }

        // Invoke web service method GetSaleForUser to obtain a list of the user's sales
        public List<SaleDescription> GetSalesForUser(string login, string password, ProductDescription product, out ErrCode errCode)
        {
            // Stored before the request, so the ReportBug call in the catch below sends these
            // credentials.
            this.userLogin = login;
            this.userPass = password;
            List<SaleDescription> parsedResult = new List<SaleDescription>();
            errCode = ErrCode.None;

            // The version of the executing assembly is sent to the service as the host version,
            // next to the product's own version.
            String version = Assembly.GetExecutingAssembly().GetName().Version.ToString();

            string xml = webService.GetSaleForUser(login, password, product.TypeID, product.Locale,
                product.Version, version);

            try
            {
                // Turns the string back into bytes with the system's default code page and decodes
                // those bytes as UTF-8. This recovers UTF-8 text that had been read as
                // default-code-page characters.
                byte[] rawBytes = Encoding.Default.GetBytes(xml);
                xml = Encoding.UTF8.GetString(rawBytes);

                // Fix for English Vista, because in string "<?xml version="1.0" encoding="utf-8"?>" 
                // the symbol '?' is absent
                int start = xml.IndexOf('<');
                // Drops anything before the first '<'. If the string has no '<', start is -1 and
                // the text is left as is. LoadXml then fails and the catch reports ErrorRequest.
                if (start > 0)
                    xml = xml.Substring(start, xml.Length - start);
                Logger.Write("GetSaleForUser, parsing response: " + xml);
                XmlDocument requestDoc = new XmlDocument();
                // With no resolver, LoadXml does not fetch external resources that the document
                // refers to.
                requestDoc.XmlResolver = null;
                requestDoc.LoadXml(xml);

                // The status is the type attribute of MethodResponseEnvelope/Result. A missing
                // node or attribute throws NullReferenceException, which the catch turns into
                // ErrorRequest.
                string statusInfo = requestDoc.SelectSingleNode("MethodResponseEnvelope/Result").Attributes["type"].Value;

                // Only the prefix is removed, so a type of WSErrC_Foo reaches ToErrCode as Foo.
                if (statusInfo.StartsWith("WSErrC_"))
                {
                    statusInfo = statusInfo.Replace("WSErrC_", "");
                }

                errCode = Utils.ToErrCode(statusInfo);

                // Any status other than None ends the call with null, and the sale list is not
                // read.
                if (errCode != ErrCode.None)
                    return null;

                XmlNodeList xmlSaleList = requestDoc.SelectNodes("MethodResponseEnvelope/MethodResult/SaleList/Sale");

                // An envelope that reports success but holds no Sale elements is reported as
                // NoSuchProduct rather than as an empty list.
                if (xmlSaleList == null || xmlSaleList.Count == 0)
                {
                    errCode = ErrCode.NoSuchProduct;
                    return null;
                }


                // Dates are parsed with the en-US culture, so parsing does not depend on the
                // user's regional settings.
                CultureInfo invC = CultureInfo.CreateSpecificCulture("en-US");

                foreach (XmlElement xmlSale in xmlSaleList)
                {
                    SaleDescription saleDescription = new SaleDescription();
                    saleDescription.Id = xmlSale.SelectSingleNode("SaleId").InnerText;
                    saleDescription.ProductPackName = xmlSale.SelectSingleNode("ProductPackVersionName").InnerText;
                    // Any missing child element or unparsable value throws. The catch then
                    // discards every sale parsed so far and returns null.
                    saleDescription.SaleDate = DateTime.Parse(xmlSale.SelectSingleNode("ActiveDate").InnerText, invC);
                    saleDescription.HardwareLimit = Int32.Parse(xmlSale.SelectSingleNode("HardwareLimit").InnerText);
                    saleDescription.ActivatedLimit = Int32.Parse(xmlSale.SelectSingleNode("ActivatedLimit").InnerText);
                    saleDescription.CountOfAvailableRemovals = Int32.Parse(xmlSale.SelectSingleNode("CountOfAvailableRemovals").InnerText);

                    // HardwareList is optional. Each of its child nodes is cast to XmlElement and
                    // must have id, name, usageDate and isActivated attributes.
                    XmlElement xmlHardwareList = xmlSale["HardwareList"];

                    if (xmlHardwareList != null && xmlHardwareList.ChildNodes.Count > 0)
                    {
                        foreach (XmlElement xmlHardware in xmlHardwareList.ChildNodes)
                        {
                            HardwareDescription hardwareDescription = new HardwareDescription();
                            hardwareDescription.Id = xmlHardware.Attributes["id"].Value;
                            hardwareDescription.Name = xmlHardware.Attributes["name"].Value;
                            hardwareDescription.UsageDate = DateTime.Parse(xmlHardware.Attributes["usageDate"].Value, invC);
                            // Boolean.Parse accepts True or False in any letter case, with
                            // surrounding white space allowed.
                            hardwareDescription.IsActivated = Boolean.Parse(xmlHardware.Attributes["isActivated"].Value);

                            saleDescription.HardwareList.Add(hardwareDescription);
                        }
                    }
                    parsedResult.Add(saleDescription);
                }
                return parsedResult;
            }
            catch (Exception exp)
            {
                // Every parse failure ends here. It is logged in full, reported through ReportBug
                // with the stored credentials, and returned as null with ErrorRequest.
                errCode = ErrCode.ErrorRequest;
                Logger.WriteE("Error when GetSaleForUser request was parsed: " + exp);
                ReportBug("Error when GetSaleForUser request was parsed: " + exp.Message + "\r\n" + exp.StackTrace);
                return null;
            }
        }

        // Invokes GetSaleForUser with login and password and returns a list of sales
        public List<string> GetSaleIdsForUser(string login, string password, string productTypeId, string locale, string version)
        {
            // Does not store credentials, does not check the Result status and has no try/catch.
            // Decoding or XML errors therefore reach the caller, and an error envelope simply
            // yields an empty list.
            List<string> parsedResult = new List<string>();
            String hostVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();

            string xml = webService.GetSaleForUser(login, password, productTypeId, locale, version, hostVersion);

            // Same re-decoding and trimming as in GetSalesForUser.
            byte[] rawBytes = Encoding.Default.GetBytes(xml);
            xml = Encoding.UTF8.GetString(rawBytes);

            // Fix for English Vista, because in string "<?xml version="1.0" encoding="utf-8"?>" 
            // the symbol '?' is absent
            int start = xml.IndexOf('<');
            if (start > 0)
                xml = xml.Substring(start, xml.Length - start);

            XmlDocument requestDoc = new XmlDocument();
            requestDoc.XmlResolver = null;
            requestDoc.LoadXml(xml);

            XmlNodeList xmlSaleList = requestDoc.SelectNodes("MethodResponseEnvelope/MethodResult/SaleList/Sale");
            if (xmlSaleList == null)
                return parsedResult;

            // Sale elements without a SaleId child are skipped rather than treated as errors.
            foreach (object o in xmlSaleList)
            {
                XmlElement xmlSale = (XmlElement)o;
                XmlNode xmlSaleId = xmlSale.SelectSingleNode("SaleId");
                if (xmlSaleId != null)
                    parsedResult.Add(xmlSaleId.InnerText);
            }
            return parsedResult;
        }

        // Arg specifies a username, password , hardware (system) that is tied into a user's sale
        // and returns a hardware ID number.
        public HardwareDescription GetHardware(string login, string password, SaleDescription sale, string base64HardwareIdFile, out ErrCode errCode)
        {
            this.userLogin = login;
            this.userPass = password;
            object o = webService.GetHardwareId(login, password, sale.Id, base64HardwareIdFile, "");
            errCode = ErrCode.None;

            // A reply containing no ':' counts as a malformed reply, giving ErrorResponseFormat.
            // Otherwise the second field is either the hardware Id or the error code.
            string[] values = ((string)o).Split(new char[] { ':' });
            if (values.Length == 1)
            {
                errCode = ErrCode.ErrorResponseFormat;
                return null;
            }
            if (values[0] != SuccessStatus)
            {
                errCode = Utils.ToErrCode(values[1]);
                return null;
            }
            HardwareDescription result = new HardwareDescription();
            result.Id = values[1];
            // The description carries the file content that was passed in, so callers get the Id
            // and the file together.
            result.Base64FileContent = base64HardwareIdFile;
            return result;
        }

        // Arg specifies a username, password , hardware (system) that is tied into a user's sale
        // and returns a hardware ID number.
        public HardwareDescription AddHardware(string login, string password, SaleDescription sale, string base64HardwareIdFile, string computerName, out ErrCode errCode)
        {
            this.userLogin = login;
            this.userPass = password;
            object o = webService.AddHardware(login, password, sale.Id, base64HardwareIdFile, computerName);
            errCode = ErrCode.None;

            // Parsed the same way as GetHardware, but the returned description holds only the Id.
            string[] values = ((string)o).Split(new char[] { ':' });
            if (values.Length == 1)
            {
                errCode = ErrCode.ErrorResponseFormat;
                return null;
            }
            if (values[0] != SuccessStatus)
            {
                errCode = Utils.ToErrCode(values[1]);
                return null;
            }

            HardwareDescription result = new HardwareDescription();
            result.Id = values[1];
            return result;
        }

        // Arg specifies a username, password , hardware (system) that is tied into a user's sale
        // and return true of false depending on wether or not the removal of the hardware succeeded.
        public bool RemoveHardware(string login, string password, SaleDescription sale, HardwareDescription hardware, out ErrCode errCode)
        {
            this.userLogin = login;
            this.userPass = password;
            string o = (string)webService.RemoveHardware(login, password, sale.Id, hardware.Id);
            errCode = ErrCode.None;

            // Success means the whole reply equals SuccessStatus exactly, with no extra fields.
            // Any other reply is treated as failure.
            if (o == SuccessStatus)
                return true;

            string[] values = ((string)o).Split(new char[] { ':' });
            // A failure reply without a second field returns false with errCode still None.
            if (values.Length < 2)
                return false;
            errCode = Utils.ToErrCode(values[1]);
            return false;
        }

        // Arg specifies a username, password , hardware (system) that is tied into a user's sale
        // and returns true of false depending on wether or not the status change of the hardware succeeded.
        public bool SetHardwareActivateStatus(string login, string password, SaleDescription sale, HardwareDescription hardware, bool status, out ErrCode errCode)
        {
            this.userLogin = login;
            this.userPass = password;
            string o = (string)webService.SetHardwareActivateStatus(login, password, sale.Id, hardware.Id, status);
            errCode = ErrCode.None;

            // Same success test as RemoveHardware: an exact match with SuccessStatus.
            if (o == SuccessStatus)
                return true;

            string[] values = ((string)o).Split(new char[] { ':' });
            if (values.Length < 2)
                return false;
            errCode = Utils.ToErrCode(values[1]);
            return false;
        }

        public License DownloadLiscenseFiles(string login, string password, string productVersion,
                                           SaleDescription sale, HardwareDescription hardware, out ErrCode errCode)
        {
            // The reply is either an error string starting with WSerrerCodePrefix or the license
            // bytes in Base64.
            this.userLogin = login;
            this.userPass = password;
            string result = (string)webService.DownloadLiscenseFiles(login, password, sale.Id, productVersion, hardware.Id);
            errCode = ErrCode.None;

            if (result.StartsWith(WSerrerCodePrefix))
            {
                string[] values = result.Split(new char[] { ':' });
                // An error reply with no ':' returns null while errCode stays None.
                if (values.Length > 1)
                    errCode = Utils.ToErrCode(values[1]);
                return null;
            }

            byte[] _receiveLicence;
            // Invalid Base64 throws FormatException, which is not caught here.
            _receiveLicence = Convert.FromBase64String(result);

            License lic = new License();
            lic.Content = (byte[])_receiveLicence;
            
            return lic;
        }

        public bool AddDemoSale(string login, string pass, string locale, string productTypeId, out ErrCode errCode)
        {
            this.userLogin = login;
            this.userPass = pass;
            string o = (string)webService.AddDemoSale(login, pass, locale, productTypeId); 
            errCode = ErrCode.None;

            // Same reply handling as RemoveHardware: an exact SuccessStatus match means success,
            // otherwise the second field, if present, gives the code.
            if (o == SuccessStatus)
                return true;

            string[] values = ((string)o).Split(new char[] { ':' });
            if (values.Length < 2)
                return false;
            errCode = Utils.ToErrCode(values[1]);
            return false;
        }

        // Arg specifies a username, password and a user's sale
        // and returns the proxifier license key
        public string GetProxifierLicenseKey(string login, string pass, SaleDescription sale)
        {
            // Passed straight through. The reply is not parsed and the credentials are not stored.
            return webService.GetProxifierLicenseKey(login, pass, sale);
        }

        /// <summary>
        /// Notifies of the bug
        /// </summary>
        /// <param name="message">Contains the name of the tool: Version, current date/time, description of the problem. Is sent with a login and password.</param>
        public void ReportBug(string message)
        {
            // Sends the credentials stored by the last credential-storing call, not ones supplied
            // here. Before any such call, both are null.
            webService.ReportBug(userLogin, userPass, message);
        }

        /// <summary>
        /// Read only by the constructor, once, when the shared instance is created.
        /// </summary>
        public static class UserAreaLocalization
        {
            public static string Localization { get; set; }
        }
    }
}
