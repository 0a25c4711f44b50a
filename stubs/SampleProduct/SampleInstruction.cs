// Stand-in product package: the installation instruction of one small sample product. Real products ship their own
// package (AssemblyLoader.LinkName + ".dll"); this one copies its embedded files into the chosen folder and registers
// itself under HKCU as Utils.CheckProductRegistration reads it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using InstHostLib;
using InstInterface;
using InstInterface.Requirements;
using Microsoft.Win32;

namespace SampleProduct
{
    public class SampleInstruction : IProductInstallInstruction, IProductInstallation
    {
        private readonly ProductDescription description = new ProductDescription
        {
            Name = "Sample Product",
            // registered under HKCU\Software\<ShortName>\<Checksum>\<Name>\<Version>, the key that the installer (ProcessAssembly)
            // and the licence helper (/ACTIVATEHARDWARE: Software\RU\<locale>\<name>\<version>) both read
            ShortName = "RU",
            Version = "1.0.0",
            BuildDate = new DateTime(2026, 1, 15),
            Checksum = "ru",
            Locale = "RU",
            Manufacturer = "Sample Vendor",
            ProductType = ProductTypeEnum.Soft,
            Size = 1
        };
        private readonly Dictionary<string, string> customParams = new Dictionary<string, string>();

        public SampleInstruction()
        {
            Status = ProductInstructionStatusEnum.None;
            ProductToInstall = new ProductToInstall { DistributionType = DistributionTypes.Box };
            Requirements = new List<ProductRequirement> { new FreeSpaceRequirement { Megabytes = description.Size } };
            // The product's own data (InstProduct.ini beside it) may state more: MinOSVersion=<OSNamesEnum>, FreeSpaceMB=<n>, NeedReboot=1,
            // ProductType=<ProductTypeEnum> (Component: the support page with sign-in), RunOnDefault=1 (demo registration there)
            string data = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "InstProduct.ini");
            foreach (string line in File.Exists(data) ? File.ReadAllLines(data) : new string[0])
            {
                string[] pair = line.Split('=');
                if (pair[0] == "MinOSVersion")
                    Requirements.Add(new MinOSVersionRequirement { Version = (MinOSVersionRequirement.OSNamesEnum)Enum.Parse(typeof(MinOSVersionRequirement.OSNamesEnum), pair[1]) });
                if (pair[0] == "FreeSpaceMB")
                    Requirements.Add(new FreeSpaceRequirement { Megabytes = long.Parse(pair[1]) });
                if (pair[0] == "NeedReboot" && pair[1] == "1")
                    Requirements.Add(new PendingRebootRequirement());
                if (pair[0] == "ProductType")
                    description.ProductType = (ProductTypeEnum)Enum.Parse(typeof(ProductTypeEnum), pair[1]);
                if (pair[0] == "RunOnDefault")
                    AddCustomParam(pair[0], pair[1]);
            }
            ProductShortcuts = new List<ProductShortcut> { new ProductShortcut { Name = description.Name, Target = "sample.sh" } };
            Licenses = new List<ILicense>();
            UninstallIsDeleteFromProgramFiles = true;
            AddCustomParam("RunAfterInstall", "1");
        }

        public ProductDescription ProductDescription { get { return description; } }
        public ProductDescription ProductInfo { get { return description; } }
        public ProductDescription UpdatedProduct { get; set; }
        public ProductInstructionStatusEnum Status { get; set; }
        public ProductTypeEnum ProductType { get { return description.ProductType; } }
        public ProductToInstall ProductToInstall { get; private set; }
        public IProductInstallation Installation { get { return this; } }
        public IProductInstallInstructionProcessor Processor { get; set; }
        public bool OnlyUpdateOldVersion { get { return false; } }
        public bool UninstallIsDeleteFromProgramFiles { get; set; }
        public bool UninstallIsDeleteFromAppData { get; set; }
        public List<ProductRequirement> Requirements { get; private set; }
        public List<ProductShortcut> ProductShortcuts { get; private set; }
        public List<ILicense> Licenses { get; private set; }

        /// <summary>HKCU key of the installed product, as Utils.CheckProductRegistration reads it.</summary>
        public string RegistryKey
        {
            get { return string.Format(@"Software\{0}\{1}\{2}\{3}", description.ShortName, description.Checksum, description.Name, description.Version); }
        }

        /// <summary>The user's data of the product (kept on uninstall unless asked otherwise).</summary>
        public static string DataDirectory
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Sample Product"); }
        }

        public IEnumerable<ProductRequirement> GetRequirements() { return Requirements; }

        public string GetCustomParam(string name)
        {
            string value;
            return customParams.TryGetValue(name, out value) ? value : null;
        }

        public void AddCustomParam(string name, string value) { customParams[name] = value; }

        public object GetRunAfterProcess()
        {
            return description.InstallDir == null ? null
                : new RunAfterProcessDesc { Name = "Запустить sample.sh", Checked = true, Path = Path.Combine(description.InstallDir, "sample.sh") };
        }

        public object GetInstallOnAnotherProductRunInstruction() { return GetRunAfterProcess(); }

        public void Link(string installDir)
        {
            description.InstallDir = installDir;
            description.InstallLocation = installDir;
        }

        public void Install()
        {
            string dir = Processor.InstallPath;
            var written = new List<string>();
            try
            {
                Directory.CreateDirectory(dir);
                Assembly assembly = GetType().Assembly;
                string[] names = assembly.GetManifestResourceNames();
                for (int i = 0; i < names.Length; i++)
                {
                    if (Processor.IsAbortedByUser)
                        throw new OperationCanceledException("Installation aborted by user");

                    string target = Path.Combine(dir, Path.GetFileName(names[i]));
                    Processor.ReportProgress("Копирование " + target, 10 + 70 * i / names.Length);
                    using (Stream source = assembly.GetManifestResourceStream(names[i]))
                    using (Stream output = File.Create(target))
                        source.CopyTo(output);
                    if (target.EndsWith(".sh") && Environment.OSVersion.Platform == PlatformID.Unix)
                        chmod(target, Convert.ToUInt32("755", 8)); // the program keeps its run bit
                    written.Add(target);
                    System.Threading.Thread.Sleep(1000);
                }

                Directory.CreateDirectory(DataDirectory);
                File.WriteAllText(Path.Combine(DataDirectory, "user.dat"), "user data of " + description.Name);

                Processor.ReportProgress("Регистрация продукта", 90);
                string itemsFile = Path.Combine(dir, "items.lst");
                var items = new List<string>();
                foreach (string file in written)
                {
                    items.Add(file);
                    items.Add("file");
                }
                File.WriteAllLines(itemsFile, items.ToArray());

                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(RegistryKey))
                {
                    key.SetValue("TypeID", description.ProductType.ToString());
                    key.SetValue("BuildDate", description.BuildDate.ToBinary().ToString());
                    key.SetValue("Version", description.Version);
                    key.SetValue("Locale", description.Locale);
                    key.SetValue("InstallDir", dir);
                    using (RegistryKey itemsKey = key.CreateSubKey("Items"))
                        itemsKey.SetValue(null, itemsFile);
                }
                Link(dir);
                ProductShortcuts[0].Target = Path.Combine(dir, "sample.sh");
                Processor.InstallProcessDone(true);
            }
            catch (Exception ex)
            {
                Logger.Write("Sample product installation failed: " + ex.Message, Logger.MessageStatus.Error);
                foreach (string file in written)
                    File.Delete(file);
                Processor.InstallProcessDone(false);
            }
        }

        [System.Runtime.InteropServices.DllImport("libc", SetLastError = true)]
        private static extern int chmod(string path, uint mode);

        /// <summary>Removes the product; the wizard learns the result from its installed-software check.</summary>
        public void Uninstall()
        {
            string dir = description.InstallDir;
            Processor.ReportProgress("Удаление " + dir, 30);
            if (UninstallIsDeleteFromProgramFiles && dir != null && Directory.Exists(dir))
                Directory.Delete(dir, true);
            if (UninstallIsDeleteFromAppData && Directory.Exists(DataDirectory))
                Directory.Delete(DataDirectory, true);
            Registry.CurrentUser.DeleteSubKeyTree(RegistryKey, false);
        }
    }

    /// <summary>The sample product's own requirement: free space in the temp folder's file system.</summary>
    public class FreeSpaceRequirement : ProductRequirement
    {
        public long Megabytes { get; set; }

        public override void Define()
        {
            Name = string.Format("Свободное место на диске: {0} МБ", Megabytes);
            IsAvailable = new DriveInfo(Path.GetTempPath()).AvailableFreeSpace / (1024 * 1024) >= Megabytes;
        }
    }

    /// <summary>The sample product's own requirement: the system must be restarted before the product runs.</summary>
    public class PendingRebootRequirement : ProductRequirement
    {
        public override void Define()
        {
            Name = "Перезагрузка системы";
            WarningText = "Для завершения настройки системы требуется перезагрузка";
            IsAvailable = true;
            IsWarning = true;
            NeedReboot = true;
        }
    }
}
