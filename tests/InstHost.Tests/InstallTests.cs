using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraWizard;
using InstInterface;
using Microsoft.Win32;
using SampleProduct;
using Xunit;

namespace InstHost.Tests
{
    /// <summary>The install path of the wizard with the sample product, page by page.</summary>
    public class InstallTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "insthost-install-" + Guid.NewGuid().ToString("N"));

        public InstallTests()
        {
            Dispose();
        }

        public void Dispose()
        {
            Registry.CurrentUser.DeleteSubKeyTree(new SampleInstruction().RegistryKey, false);
            if (Directory.Exists(SampleInstruction.DataDirectory))
                Directory.Delete(SampleInstruction.DataDirectory, true);
        }

        internal static BaseWizardPage Page(InstallerWizardForm form, string name)
        {
            return Ui.Field<BaseWizardPage>(form, name);
        }

        internal static bool WaitForPage(InstallerWizardForm form, string name)
        {
            return Ui.Pump(() => Ui.Field<WizardControl>(form, "wizardControl1").SelectedPage == Page(form, name));
        }

        /// <summary>Starts the wizard and goes as a user does to the path page.</summary>
        internal static InstallerWizardForm OpenPathPage()
        {
            InstallerWizardForm form = StartTests.CreateMainForm();
            form.Show();
            Assert.True(WaitForPage(form, "welcomeWizardPage1"));
            StartTests.Click(form, "Next >");
            Assert.True(WaitForPage(form, "productsWizardPage"));
            StartTests.Click(form, "Next >");
            Assert.True(WaitForPage(form, "termsWizardPage"));
            Assert.False(Page(form, "termsWizardPage").AllowNext);
            Ui.Field<CheckEdit>(Ui.Field<TermsOfServicesControl>(form, "termsOfServicesControl1"), "checkEdit").Checked = true;
            StartTests.Click(form, "Next >");
            Assert.True(WaitForPage(form, "choosePathWizardPage"));
            return form;
        }

        internal void InstallThroughWizard()
        {
            InstallThroughWizard(folder);
        }

        internal static void InstallThroughWizard(string folder)
        {
            InstallerWizardForm form = OpenPathPage();
            Ui.Field<ChoosePathControl>(form, "choosePathControl").Path = folder;
            StartTests.Click(form, "Next >");
            Assert.True(WaitForPage(form, "installWizardPage"));
            Assert.True(WaitForPage(form, "shortcutsWizardPage"));
            StartTests.Click(form, "Next >");
            Assert.True(WaitForPage(form, "runAfterWizardPage"));
            StartTests.Click(form, "Next >");
            Assert.True(WaitForPage(form, "testingWizardPage"));
            StartTests.Click(form, "&Skip");
            Assert.True(WaitForPage(form, "doneWizardPage"));
            Assert.Equal("Sample Product", Ui.Field<FinalReportControl>(form, "finalReportControl").ProductsInstalled.Single().ProductDescription.Name);
            StartTests.Click(form, "Finish");
            Assert.True(Ui.Pump(() => form.IsDisposed || !form.Visible));
        }

        [Fact]
        public void Install_CopiesTheProductIntoTheNewFolder_AndReportsItInstalled()
        {
            Ui.Run(() =>
            {
                Ui.AnswerMessageBoxes(DialogResult.OK);
                InstallThroughWizard();
            });
            Assert.True(File.Exists(Path.Combine(folder, "readme.txt")));
            Assert.True(File.Exists(Path.Combine(folder, "sample.cfg")));
            string desktop = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
            Assert.Contains("Exec=\"" + Path.Combine(folder, "sample.sh") + "\"", File.ReadAllText(Path.Combine(desktop, "Sample Product.desktop")));
            // the run-after page started the ticked program, which leaves its line beside itself
            string trace = Path.Combine(folder, "started.log");
            Assert.True(Ui.Pump(() => File.Exists(trace) && File.ReadAllLines(trace).Length == 1, 10000));
        }

        [Fact]
        public void StartAfterInstall_SeesTheProductRegistered()
        {
            Ui.Run(() =>
            {
                Ui.AnswerMessageBoxes(DialogResult.OK);
                InstallThroughWizard();
                InstallerWizardForm again = StartTests.CreateMainForm();
                again.Show();
                Assert.True(WaitForPage(again, "welcomeWizardPage1"));
                Assert.Equal(ProductInstructionStatusEnum.Linked, Ui.Field<IProductInstallInstruction>(again, "__activeInstruction").Status);
                again.Dispose();
            });
        }

        [Fact]
        public void EmptyPath_IsRefused_AndTheWizardStaysOnThePathPage()
        {
            Ui.Run(() =>
            {
                List<string> messages = Ui.AnswerMessageBoxes(DialogResult.OK);
                InstallerWizardForm form = OpenPathPage();
                StartTests.Click(form, "Next >");
                Assert.True(Ui.Pump(() => messages.Count == 1));
                Assert.StartsWith("The folder cannot be used for installation.", messages[0]);
                Assert.True(WaitForPage(form, "choosePathWizardPage"));
                form.Hide();
                form.Dispose();
            });
        }

        [Fact]
        public void CancelDuringInstall_Asks_AndLeavesNothingRegistered()
        {
            Ui.Run(() =>
            {
                List<string> questions = Ui.AnswerMessageBoxes(DialogResult.Yes);
                InstallerWizardForm form = OpenPathPage();
                Ui.Field<ChoosePathControl>(form, "choosePathControl").Path = folder;
                StartTests.Click(form, "Next >");
                Assert.True(WaitForPage(form, "installWizardPage"));
                StartTests.Click(form, "Cancel");
                Assert.True(WaitForPage(form, "doneWizardPage"));
                Assert.Equal("Вы действительно хотите прервать установку?", questions.Single());
                Assert.True(form.IsAbortedByUser);
                form.Dispose();
            });
            Assert.Null(Registry.CurrentUser.OpenSubKey(new SampleInstruction().RegistryKey));
            Assert.False(File.Exists(Path.Combine(folder, "readme.txt")));
        }
    
        [Fact]
        public void InstallDone_NewInstallGoesToShortcuts_UpdateGoesToTheReport_FailureToTheReport()
        {
            Ui.Run(() =>
            {
                InstallerWizardForm form = StartTests.CreateMainForm();
                form.Show();
                Assert.True(WaitForPage(form, "welcomeWizardPage1"));
                var wizard = Ui.Field<WizardControl>(form, "wizardControl1");
                FieldInfo current = typeof(InstallerWizardForm).GetField("__currentInstruction", BindingFlags.Instance | BindingFlags.NonPublic);

                var installed = new SampleInstruction();
                current.SetValue(form, installed);
                form.InstallProcessDone(true);
                Assert.Equal(Page(form, "shortcutsWizardPage"), wizard.SelectedPage);
                Assert.Contains(installed, Ui.Field<List<IProductInstallInstruction>>(form, "__productsInstalled"));

                var updated = new SampleInstruction { UpdatedProduct = new ProductDescription { Version = "0.9" } };
                current.SetValue(form, updated);
                form.InstallProcessDone(true);
                Assert.Equal(Page(form, "doneWizardPage"), wizard.SelectedPage);
                Assert.Contains(updated, Ui.Field<List<IProductInstallInstruction>>(form, "__productsUpdated"));

                current.SetValue(form, installed);
                wizard.SelectedPage = Page(form, "installWizardPage");
                form.InstallProcessDone(false);
                Assert.Equal(Page(form, "doneWizardPage"), wizard.SelectedPage);
                Assert.Equal("Ошибка установки", Ui.Field<FilesOperationsControl>(form, "filesOperationsControl1").OperationText);
                form.Hide();
                form.Dispose();
            });
        }
    }
}
