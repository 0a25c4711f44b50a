using System;
using System.Collections.Generic;
using System.IO;
using InstInterface;
using Microsoft.Win32;
using Xunit;
using Utils = SupportLib.Utils;

namespace InstHost.Tests
{
    public class RegistrationTests : IDisposable
    {
        private readonly string manufacturer = "InstHostTest" + Guid.NewGuid().ToString("N").Substring(0, 8);
        private readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            Registry.CurrentUser.DeleteSubKeyTree(@"Software\" + manufacturer, false);
        }

        private void Register(string key, string version, params string[] items)
        {
            using (RegistryKey product = Registry.CurrentUser.CreateSubKey(key))
            {
                product.SetValue("TypeID", "Soft");
                product.SetValue("BuildDate", new DateTime(2026, 1, 15).ToBinary().ToString());
                product.SetValue("Version", version);
                product.SetValue("Locale", "RU");
                product.SetValue("InstallDir", folder);
                string list = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".lst");
                File.WriteAllLines(list, items);
                using (RegistryKey itemsKey = product.CreateSubKey("Items"))
                    itemsKey.SetValue(null, list);
            }
        }

        private bool Check(string version, out ProductDescription found, out List<ProductDescription> others)
        {
            return Utils.CheckProductRegistration(manufacturer, "RU", "Prod", version, out found, out others);
        }

        [Fact]
        public void RegisteredProductWithItsFiles_IsFound()
        {
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, "a.txt");
            File.WriteAllText(file, "a");
            Register(string.Format(@"Software\{0}\RU\Prod\1.0", manufacturer), "1.0", file, "file");

            ProductDescription found;
            List<ProductDescription> others;
            Assert.True(Check("1.0", out found, out others));
            Assert.Equal(folder, found.InstallDir);
            Assert.Equal(new DateTime(2026, 1, 15), found.BuildDate);

            File.Delete(file);
            Assert.False(Check("1.0", out found, out others));
        }

        [Fact]
        public void NotRegisteredVersion_ListsOnlyOlderRegisteredVersions()
        {
            Register(string.Format(@"Software\{0}\RU\Prod\a", manufacturer), "0.9");
            Register(string.Format(@"Software\{0}\RU\Prod\b", manufacturer), "2.0");

            ProductDescription found;
            List<ProductDescription> others;
            Assert.False(Check("1.0", out found, out others));
            Assert.Equal("0.9", Assert.Single(others).Version);
        }
    }
}
