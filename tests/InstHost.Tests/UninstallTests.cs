using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using InstInterface;
using Microsoft.Win32;
using SampleProduct;
using Xunit;

namespace InstHost.Tests
{
    /// <summary>Uninstalling the sample product: the relaunch from the temp folder, the uninstall pages, DataManager.</summary>
    public class UninstallTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "insthost-uninstall-" + Guid.NewGuid().ToString("N"));

        public UninstallTests()
        {
            new InstallTests().Dispose();
        }

        public void Dispose()
        {
            AppSettings.Instance.Uninstall = false;
            new InstallTests().Dispose();
        }

        private static bool Registered()
        {
            return Registry.CurrentUser.OpenSubKey(new SampleInstruction().RegistryKey) != null;
        }

        /// <summary>Uninstalls through the wizard as a user does; returns the final report's removed products.</summary>
        private static List<IProductInstallInstruction> UninstallThroughWizard(bool removeData)
        {
            List<IProductInstallInstruction> removed = null;
            Ui.Run(() =>
            {
                AppSettings.Instance.Uninstall = true;
                InstallerWizardForm form = StartTests.CreateMainForm();
                form.Show();
                Assert.True(InstallTests.WaitForPage(form, "welcomeWizardPage1"));
                StartTests.Click(form, "Next >");
                Assert.True(InstallTests.WaitForPage(form, "productsWizardPage"));
                StartTests.Click(form, "Next >");
                Assert.True(InstallTests.WaitForPage(form, "uninstallWizardPage"));
                Ui.Field<UninstalDetailsControl>(form, "uninstalDetailsControl").AppData = removeData;
                StartTests.Click(form, "Next >");
                Assert.True(InstallTests.WaitForPage(form, "doneWizardPage"));
                removed = Ui.Field<FinalReportControl>(form, "finalReportControl").ProductsRemoved;
                StartTests.Click(form, "Finish");
            });
            return removed;
        }

        [Fact]
        public void Uninstall_KeepingData_RemovesFilesAndRegistration()
        {
            Ui.Run(() => InstallTests.InstallThroughWizard(folder));
            Assert.True(Registered());

            Assert.Equal("Sample Product", UninstallThroughWizard(false).Single().ProductDescription.Name);
            Assert.False(Directory.Exists(folder));
            Assert.False(Registered());
            Assert.True(File.Exists(Path.Combine(SampleInstruction.DataDirectory, "user.dat")));
            Assert.Equal("Uninstalled", File.ReadAllText(Path.Combine(SampleInstruction.DataDirectory, DataManager.DataFileName)));
        }

        [Fact]
        public void Uninstall_WithRemoveData_RemovesTheDataToo()
        {
            Ui.Run(() => InstallTests.InstallThroughWizard(folder));

            UninstallThroughWizard(true);
            Assert.False(Directory.Exists(folder));
            Assert.False(Directory.Exists(SampleInstruction.DataDirectory));
        }

        [Fact]
        public void Uninstall_WhenNotInstalled_RemovesNothing()
        {
            Directory.CreateDirectory(SampleInstruction.DataDirectory);
            File.WriteAllText(Path.Combine(SampleInstruction.DataDirectory, "user.dat"), "data");

            Assert.Empty(UninstallThroughWizard(true));
            Assert.True(File.Exists(Path.Combine(SampleInstruction.DataDirectory, "user.dat")));
        }

        [Fact]
        public void UninstallStart_CopiesTheProgramIntoTheTempFolder_AndStartsTheCopy()
        {
            string program = Path.Combine(Path.GetTempPath(), "insthost-relaunch-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(program);
            File.WriteAllText(Path.Combine(program, "settings.xml"), "<AppSettings><Uninstall>true</Uninstall></AppSettings>");
            File.Copy(typeof(Program).Assembly.Location, Path.Combine(program, "InstHost.exe.X"));
            string copy = Path.Combine(program, "tmp", "DOTNET386");
            using (Process first = Ui.StartProgram(program, ""))
                Assert.True(first.WaitForExit(60000));
            System.Threading.Thread.Sleep(3000);
            foreach (string process in Directory.GetDirectories("/proc"))
            {
                int id;
                if (int.TryParse(Path.GetFileName(process), out id) && CommandLine(id).Contains(copy))
                    Process.GetProcessById(id).Kill();
            }
            Assert.True(File.Exists(Path.Combine(copy, "386installer.exe")));
            Assert.True(File.Exists(Path.Combine(copy, "settings.xml")));
            Assert.Contains("Запуск " + Path.Combine(copy, "386installer.exe"), Ui.Log(program));
            Assert.DoesNotContain("Невозможно выполнить", Ui.Log(program));
        }

        private static string CommandLine(int id)
        {
            try { return File.ReadAllText("/proc/" + id + "/cmdline"); }
            catch (IOException) { return ""; }
        }

        [Fact]
        public void DataManager_DeletesKeepsCleansAndMarksTheData()
        {
            DataManager.DataDirectory = Path.Combine(Path.GetTempPath(), "insthost-data-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(DataManager.DataDirectory, "sub"));
            File.WriteAllText(Path.Combine(DataManager.DataDirectory, "user.dat"), "data");
            DataManager.WriteDataFile(ProductTypeEnum.Data);
            Assert.Equal("Data", File.ReadAllText(Path.Combine(DataManager.DataDirectory, DataManager.DataFileName)));

            var control = new FilesOperationsControl();
            Assert.Equal("", DataManager.CleanData(control));
            Assert.Equal(new[] { DataManager.DataFileName }, Directory.GetFileSystemEntries(DataManager.DataDirectory).Select(Path.GetFileName));

            Assert.Equal("", DataManager.SetAsUninstalled());
            Assert.Equal("Uninstalled", File.ReadAllText(Path.Combine(DataManager.DataDirectory, DataManager.DataFileName)));

            Assert.Equal("", DataManager.FullDataDelete(control));
            Assert.False(Directory.Exists(DataManager.DataDirectory));
        }
    }
}
