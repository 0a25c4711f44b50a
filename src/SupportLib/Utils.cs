/*
 * Maps server error text to ErrCode values and back to display text, hashes strings with MD5, and
 * reads and writes per-user product registration data in the Windows registry. Every literal
 * string, including registry paths, value names, format strings and comparison texts, is looked up
 * by number through GetString. CheckProductRegistration, GetLastLicenseHelperStart and
 * SetLastLicenseHelperStart build the same versioned product key from a shared format string.
 * Dates in those keys are stored as the decimal text of DateTime.ToBinary and read back with
 * long.Parse and DateTime.FromBinary. TestHashString probes HashString and reads a machine-wide
 * registry value when hashing fails.
 */
using System;
using System.Xml.Serialization;
using System.IO;
using Microsoft.Win32;
using System.Security.Cryptography;
using System.Text;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Reflection;
using DevExpress.XtraEditors;

namespace SupportLib
{
    using Instructions;
    using InstInterface;
    using InstGlobal;

    static public class Utils
    {
        #region ToErrCode
        /// <summary>
        /// NoInlining keeps this method as its own stack frame instead of letting the JIT merge it
        /// into callers; the same attribute is on most methods here.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static public ErrCode ToErrCode(string errorText)
        {
            // Matching is exact string equality on the trimmed, lower-cased text, so a table entry
            // can only match if it is itself trimmed and lower case; for example "  ABC " becomes
            // "abc" before any comparison.
            string errorMsg = errorText.Trim().ToLower();

            // Every non-empty message is reported, including ones that go on to map to a known
            // code.
            if (errorMsg != "")
                UserAreaFunctions.Instance.ReportBug(errorMsg);

            if (errorMsg.Length == 0)
                return ErrCode.None;
            // Checks run in order and the first equal entry wins; two different table entries both
            // yield NoSuchUser.
            if (errorMsg == Utils.GetString(24216))
                return ErrCode.NoSuchUser;
            if (errorMsg == Utils.GetString(24248))
                return ErrCode.NoSuchUser;
            if (errorMsg == Utils.GetString(24276))
                return ErrCode.NoSuchProduct;
            if (errorMsg == Utils.GetString(24310))
                return ErrCode.ThisHardwareIsVirtualPc;
            if (errorMsg == Utils.GetString(24368))
                return ErrCode.CanNotDeleteHardware;
            if (errorMsg == Utils.GetString(24418))
                return ErrCode.DemoExpired;
            if (errorMsg == Utils.GetString(24446))
                return ErrCode.UserAlreadyExists;
            if (errorMsg == Utils.GetString(24472))
                return ErrCode.NoSuchHardwareForThisSale;
            if (errorMsg == Utils.GetString(24536))
                return ErrCode.InvalidHardwareFile;
            if (errorMsg == Utils.GetString(24600))
                return ErrCode.UntrustedIp;
            if (errorMsg == Utils.GetString(24628))
                return ErrCode.CannotActivateThisHardware;

            // Unmatched text is logged in its original form, before trimming and lower-casing, and
            // then becomes UnknownError.
            InstInterface.Logger.WriteE(string.Format(Utils.GetString(24692), errorText));
            return ErrCode.UnknownError;
        }
        #endregion

        #region ToMessage
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static public string ToMessage(this ErrCode errCode)
        {
            string errorText;
            // Reads the DescriptionAttribute from the enum field named by errCode; errCode must be
            // one named member, because a combined or undefined value has no field of that name
            // and GetCustomAttribute is then given null.
            DescriptionAttribute da = (DescriptionAttribute)
                Attribute.GetCustomAttribute(errCode.GetType().GetField
                (errCode.ToString()), typeof(DescriptionAttribute));

            if (da != null)
                errorText = da.Description;
            else
                errorText = errCode.ToString();

            // The text is reported on every call, whether it came from the attribute or from the
            // member name.
            UserAreaFunctions.Instance.ReportBug(errorText);
            return errorText;
        }
        #endregion

        #region HashString
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static public string HashString(string value)
        {
            MD5CryptoServiceProvider md5CryptoService = new MD5CryptoServiceProvider();
            // ASCII encoding turns each non-ASCII character into '?', so strings that differ only
            // in such characters hash the same.
            byte[] dataToHash = System.Text.Encoding.ASCII.GetBytes(value);

            byte[] hashvalue = md5CryptoService.ComputeHash(dataToHash);
            // Clear releases the provider's resources once the hash bytes have been obtained.
            md5CryptoService.Clear();
            string hashstring = "";
            // Each of the 16 MD5 bytes is formatted with table format string 24744, lower-cased
            // and appended in byte order.
            for (int i = 0; i < hashvalue.Length; i++)
            {
                hashstring += hashvalue[i].ToString(Utils.GetString(24744)).ToLower();
            }

            return hashstring;
        }
        #endregion

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static public bool TestHashString()
        {
            // Hashes a fixed sample string; success means MD5 can be used on this machine.
            try
            {
                Utils.HashString(Utils.GetString(24752));
                return true;
            }
            catch (InvalidOperationException ex)
            {
                // Only an InvalidOperationException whose message contains table substring 24772
                // leads to the registry check; any other such exception returns false.
                if (ex.Message.Contains(Utils.GetString(24772)))
                {
                    RegistryKey fipsKey = Registry.LocalMachine.OpenSubKey
                    (Utils.GetString(24784), false);

                    if (fipsKey != null)
                    {
                        // The value is unboxed straight to int, so it must be stored as a DWORD;
                        // anything thrown here is outside the try and reaches the caller.
                        if ((int)fipsKey.GetValue(Utils.GetString(24900)) != 0)
                        {
                            // The machine's policy stays as it is: the user is told to turn it off
                            try
                            {
                                // A non-zero value means the policy is on, so the hash is tried
                                // once more before the user is warned.
                                Utils.HashString(Utils.GetString(24752));
                                return true;
                            }
                            catch (InvalidOperationException retryEx)
                            {
                                if (retryEx.Message.Contains(Utils.GetString(24772)))
                                {
                                    // The warning is shown only when the second failure carries
                                    // the same message substring; either way the method then
                                    // returns false.
                                    XtraMessageBox.Show(Utils.GetString(24918), Utils.GetString(25058)
                                    , MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                }

                                return false;
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    // Exception types other than InvalidOperationException are not caught and
                    // propagate to the caller.
                    return false;
                }
            }
        }

        #region CheckProductRegistration
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static public bool CheckProductRegistration(string manufacturer, string locale, string name, string version, out ProductDescription desc, out List<ProductDescription> otherDescriptions)
        {
            // True only when the exact versioned product key exists and every recorded program
            // item under its install folder exists.
            bool result = true;
            desc = new ProductDescription();
            otherDescriptions = new List<ProductDescription>() { };

            try
            {
                // The versioned key path takes all four arguments; the fallback paths further down
                // use three or two of them.
                string productRegistryKey = string.Format(Utils.GetString(25132),
                manufacturer, locale, name, version);
                // A version string that Version cannot parse throws here, and the outer catch
                // turns that into false.
                Version productVersion = new Version(version);

                InstInterface.Logger.Write(Utils.GetString(25184) + productRegistryKey +
                Utils.GetString(25246));

                using (RegistryKey productKey =
                Registry.CurrentUser.OpenSubKey(productRegistryKey))
                {
                    // When this key is present, desc is filled and the method returns from inside
                    // this branch, so the older-install search below never runs.
                    if (productKey != null)
                    {
                        desc.Name = name;
                        desc.TypeID = (string)productKey.GetValue(Utils.GetString(25252));
                        desc.BuildDate = DateTime.FromBinary(long.Parse((string)
                            productKey.GetValue(Utils.GetString(25264))));
                        desc.Version = (string)productKey.GetValue(Utils.GetString(25286));
                        desc.Locale = (string)productKey.GetValue(Utils.GetString(23116));
                        // Manufacturer comes from table string 534, not from the manufacturer
                        // argument.
                        desc.Manufacturer = Utils.GetString(534);
                        desc.RegistryPath = productRegistryKey;
                        desc.InstallDir = (string)productKey.GetValue(
                        Utils.GetString(25304));
                        List<FileSystemInfo> programItems = new List<FileSystemInfo> { };
                        string installDir = productKey.GetValue(Utils.GetString
                        (25304)) as string;
                        RegistryKey itemsKey = productKey.OpenSubKey
                        (Utils.GetString(25328), false);

                        if (itemsKey != null)
                        {
                            // The key's default value, if present, names a text file listing the
                            // program items; otherwise the items are the key's own value names.
                            string value = itemsKey.GetValue(null) as string;

                            if (!string.IsNullOrEmpty(value))
                            {
                                if (File.Exists(value))
                                {
                                    string[] items = File.ReadAllLines(value);

                                    // The file holds pairs of lines, a path followed by a type
                                    // marker, so the index steps by 2; for lines [p1, m1, p2, m2],
                                    // p1 and p2 are paths and m1 and m2 are their markers.
                                    for (int i = 0; i < items.Length; i += 2)
                                    {
                                        if (items[i].Contains(Utils.GetString(2458)))
                                        {
                                            FileSystemInfo path;

                                            // A marker equal to table string 9238 makes the path a
                                            // DirectoryInfo; any other marker makes it a FileInfo.
                                            if (items[i + 1] != Utils.GetString(9238))
                                            {
                                                path = new FileInfo(items[i]);
                                            }
                                            else
                                            {
                                                path = new DirectoryInfo(items[i]);
                                            }

                                            programItems.Add(path);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // In this layout each value name is a path and its data is the
                                // type marker; only names containing table string 2458 are kept.
                                foreach (string s in new List<string>
                                    (itemsKey.GetValueNames()).FindAll(delegate ( string item) { return item.Contains(Utils.GetString(2458)); }))
                                {
                                    string path = itemsKey.GetValue(s) as string;
                                    FileSystemInfo fileSystemInfo;

                                    if (path != Utils.GetString(9238))
                                    {
                                        fileSystemInfo = new FileInfo(s);
                                    }
                                    else
                                    {
                                        fileSystemInfo = new DirectoryInfo(s);
                                    }

                                    programItems.Add(fileSystemInfo);
                                }
                            }
                            itemsKey.Close();
                        }

                        // Only items whose full path starts with the install folder plus string
                        // 2458 are checked; the Replace of string 15018 with string 780 is applied
                        // to that prefix and not to the item paths.
                        foreach (FileSystemInfo file in programItems.FindAll(
                            delegate (FileSystemInfo item)
                            {
                                return item.FullName.StartsWith(
                                    (installDir + Utils.GetString(2458)).Replace(Utils.GetString
                                    (15018), Utils.GetString(780)
                                    ));
                            }))
                        {
                            // The AND with each item's existence leaves result true only if no
                            // checked item is missing, and the loop carries on past a missing one;
                            // with no items result stays true.
                            result &= file.Exists;
                        }

                        return result;
                    }
                    else
                    {
                        // With no exact key, the method still returns false but goes on to collect
                        // older registrations into otherDescriptions.
                        result = false;
                    }

                    // Two more locations are searched: the subkeys of a key built from
                    // manufacturer, locale and name, and one key built from manufacturer and name
                    // only.
                    string productKeyRemove = string.Format(Utils.GetString(25342),
                    manufacturer, locale, name);
                    string productKeySerialNumber = string.Format(Utils.GetString(25386),
                    manufacturer, name);
                    RegistryKey productRemoveKey = Registry.CurrentUser.OpenSubKey(productKeyRemove);

                    try
                    {
                        if (productRemoveKey != null)
                        {
                            foreach (string subKeyName in productRemoveKey.GetSubKeyNames())
                            {
                                using (RegistryKey subKey = productRemoveKey.OpenSubKey(subKeyName))
                                {
                                    if (subKey != null)
                                    {
                                        ProductDescription fullDesc = new ProductDescription()
                                        {
                                            Name = name,
                                            TypeID = (string)subKey.GetValue(Utils.GetString(25252)),
                                            BuildDate = DateTime.FromBinary(long.Parse((string)
                                                subKey.GetValue(Utils.GetString(25264)))),
                                            Version = (string)subKey.GetValue(Utils.GetString(25286)),
                                            Locale = (string)subKey.GetValue(Utils.GetString(23116)),
                                            Manufacturer = Utils.GetString(534),
                                            RegistryPath = string.Format(Utils.GetString(25422),
                                            productKeyRemove, subKeyName)
                                        };
                                        fullDesc.InstallDir = (string)subKey.GetValue
                                        (Utils.GetString(25304));

                                        // Only registrations with a strictly lower version than
                                        // the requested one and the same locale (ignoring case)
                                        // are added; equal or newer ones are skipped.
                                        if (productVersion > new Version(fullDesc.Version))
                                        {
                                            if ((locale.ToLower() == fullDesc.Locale.ToLower()) && (name.ToLower() == fullDesc.Name.ToLower()))
                                            {
                                                otherDescriptions.Add(fullDesc);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    finally
                    {
                        if (productRemoveKey != null)
                            productRemoveKey.Dispose();
                    }

                    RegistryKey productKeyForSerialNumber =
                    Registry.CurrentUser.OpenSubKey(productKeySerialNumber);

                    try
                    {
                        if (productKeyForSerialNumber != null)
                        {
                            // This key is treated as the older install layout: OldInstallStyle is
                            // set, and InstallDir is formatted from its stored folder together
                            // with the product name.
                            ProductDescription fullDesc = new ProductDescription()
                            {
                                Name = name,
                                TypeID = (string)productKeyForSerialNumber.GetValue(Utils.GetString(25252)),
                                BuildDate = DateTime.FromBinary(long.Parse((string)
                                    productKeyForSerialNumber.GetValue
                                    (Utils.GetString(25264)))),
                                Version = (string)productKeyForSerialNumber.GetValue
                                (Utils.GetString(25286)),
                                Locale = (string)productKeyForSerialNumber.GetValue
                                (Utils.GetString(23116)),
                                Manufacturer = Utils.GetString(534),
                                RegistryPath = productKeySerialNumber,
                                InstallDir = string.Format(Utils.GetString(25422),
                                productKeyForSerialNumber.GetValue(
                                Utils.GetString(25304)), name),
                                OldInstallStyle = true
                            };

                            if (productVersion > new Version(fullDesc.Version))
                            {
                                if ((locale.ToLower() == fullDesc.Locale.ToLower()) && (name.ToLower() == fullDesc.Name.ToLower()))
                                {
                                    otherDescriptions.Add(fullDesc);
                                }
                            }
                        }
                    }
                    finally
                    {
                        if (productKeyForSerialNumber != null)
                            productKeyForSerialNumber.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, such as a missing value reaching long.Parse or an unparsable
                // version, is logged as a warning and gives false; desc and otherDescriptions keep
                // whatever was filled before the failure.
                Logger.Write(Utils.GetString(25440) + ex,
                Logger.MessageStatus.WARNING);
                result = false;
            }

            return result;
        }
        #endregion

        #region Last License Helper Start
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static public DateTime GetLastLicenseHelperStart(string manufacturer, string locale,
        string product, string version)
        {
            try
            {
                // The default DateTime (DateTime.MinValue) is returned when no start time has been
                // recorded.
                DateTime dt; dt = new DateTime();
                string productRegistryKey = string.Format(Utils.GetString(25132),
                manufacturer, locale, product, version);

                using (RegistryKey productKey =
                (RegistryKey)Registry.CurrentUser.OpenSubKey(productRegistryKey))
                {
                    // A missing value means the helper has never been recorded as started; an
                    // absent product key or any other failure is handled by the catch.
                    if (productKey.GetValue(Utils.GetString(25482)) == null)
                    {
                        return dt;
                    }
                    else
                    {
                        dt = System.DateTime.FromBinary(long.Parse((string)productKey.
                        GetValue(Utils.GetString(25482))));
                    }
                }

                return dt;
            }
            catch (Exception ex)
            {
                InstInterface.Logger.Write(Utils.GetString(25530) + ex,
                InstInterface.Logger.MessageStatus.ERROR);
                // On error the current time is returned, so a caller measuring time since the last
                // start sees zero elapsed.
                return DateTime.Now;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static public void SetLastLicenseHelperStart(string manufacturer,
        string locale, string product, string version, DateTime dateTime)
        {
            try
            {
                string productRegistryKey = string.Format(Utils.GetString(25132),
                manufacturer, locale, product, version);

                using (RegistryKey productKey = (RegistryKey)Registry.CurrentUser.
                OpenSubKey(productRegistryKey, true))
                {
                    // Written as the decimal text of ToBinary, which GetLastLicenseHelperStart
                    // reads back with long.Parse and FromBinary, keeping the DateTime kind.
                    productKey.SetValue(Utils.GetString(25482), dateTime.ToBinary().ToString());
                }
            }
            catch (Exception ex)
            {
                // Failures are only logged; the caller gets no sign that the write did not happen.
                InstInterface.Logger.Write(Utils.GetString(25606) +
                ex, InstInterface.Logger.MessageStatus.ERROR);
            }
        }
        #endregion

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static public bool GetInstalledProducts(string manufacturer,
        out List<ProductDescription> products)
        {
            // The list is created before anything else, so callers always get a non-null list,
            // empty on early failure.
            products = new List<ProductDescription>();

            try
            {
                InstInterface.Logger.Write(Utils.GetString(25682)
                + manufacturer + Utils.GetString(25246));

                RegistryKey productsKey = Registry.CurrentUser.
                    OpenSubKey(Utils.GetString(25790) + manufacturer);

                // A missing manufacturer key returns false with an empty list.
                if (productsKey == null)
                {
                    return false;
                }

                // Each subkey name is taken as the product name, and its values are read directly
                // from that subkey.
                foreach (string productName in new List<string>
                (productsKey.GetSubKeyNames()))
                {
                    RegistryKey latestVersion = productsKey.
                    OpenSubKey(productName);

                    products.Add(new ProductDescription()
                    {
                        Name = productName,
                        TypeID = (string)latestVersion.GetValue(Utils.GetString
                        (25252)),
                        BuildDate = DateTime.FromBinary(
                        long.Parse((string)latestVersion.GetValue(Utils.GetString
                        (25264)))),
                        Version = (string)latestVersion.GetValue(Utils.GetString
                        (25286)),
                        Locale = (string)latestVersion.GetValue(Utils.GetString
                        (23116)),
                        InstallDir = (string)latestVersion.GetValue(
                        Utils.GetString(25304))
                    });
                    // Keys are closed on the normal path; an exception while reading skips
                    // straight to the catch.
                    latestVersion.Close();
                }

                productsKey.Close();
                return true;
            }
            catch (Exception ex)
            {
                // One product with a missing or malformed value makes the whole call return false,
                // but products keeps the entries added before it.
                InstInterface.Logger.Write(Utils.GetString(25440) +
                ex, InstInterface.Logger.MessageStatus.WARNING);
                return false;
            }
        }

        /// <summary>
        /// Static, so a single value is shared by every caller in the process.
        /// </summary>
        public static string ActiveChecksum { get; set; }

        public static PlatformID CurrentPlatform()
        {
            return Environment.OSVersion.Platform;
        }

        public static bool IsUnixPlatform(PlatformID platform)
        {
            // Both Unix and MacOSX count as Unix-like; every other PlatformID gives false.
            return platform == PlatformID.Unix || platform == PlatformID.MacOSX;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static internal string GetString(int id)
        {
            // Every numbered literal in this class is resolved through this shared table.
            return NumberedStrings.Table.GetString(id);
        }
    }
}
