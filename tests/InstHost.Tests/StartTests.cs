using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraWizard;
using InstInterface;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace InstHost.Tests
{
    public class StartTests
    {
        internal static InstallerWizardForm CreateMainForm()
        {
            return (InstallerWizardForm)typeof(Program).Assembly.GetType("Installer.InstallerSetup").GetMethod("CreateMainForm").Invoke(null, null);
        }

        internal static void Click(Control root, string text)
        {
            Button button = FindButton(root, text);
            Assert.True(button != null && button.Enabled, text + " is not enabled");
            typeof(Button).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(button, new object[] { EventArgs.Empty });
        }

        private static Button FindButton(Control root, string text)
        {
            foreach (Control control in root.Controls)
            {
                var button = control as Button;
                if (button != null && button.Visible && button.Text == text)
                    return button;
                button = FindButton(control, text);
                if (button != null)
                    return button;
            }
            return null;
        }

        private static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "insthost-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        [Fact]
        public void Start_OpensWelcomePageForTheSampleProduct_AndCancelEndsThroughTheReport()
        {
            Ui.Run(() =>
            {
                List<string> questions = Ui.AnswerMessageBoxes(DialogResult.Yes);
                InstallerWizardForm form = CreateMainForm();
                form.Show();
                var wizard = Ui.Field<WizardControl>(form, "wizardControl1");
                Assert.True(Ui.Pump(() => wizard.SelectedPage == Ui.Field<BaseWizardPage>(form, "welcomeWizardPage1")));
                Assert.Equal("Sample Product", Ui.Field<FinalReportControl>(form, "finalReportControl").ProductsLoaded.Single().ProductDescription.Name);

                Click(form, "Cancel");
                Assert.True(Ui.Pump(() => wizard.SelectedPage == Ui.Field<BaseWizardPage>(form, "doneWizardPage")));
                Assert.Equal(new[] { "Вы действительно хотите прервать установку?" }, questions);

                Click(form, "Finish");
                Assert.True(Ui.Pump(() => form.IsDisposed || !form.Visible));
            });
        }

        [Fact]
        public void Start_WithoutProductPackage_ShowsLoadingFailureAndEnds_LoggingItsSteps()
        {
            string folder = NewFolder();
            using (var program = Ui.StartProgram(folder, "", AssemblyLoader.LinkName + ".dll"))
            {
                for (int i = 0; i < 40 && !program.WaitForExit(3000); i++)
                    if (Ui.Log(folder).Contains("Loading of product failed"))
                        Ui.PressReturn();
                Assert.True(program.HasExited, "the program hangs");

                string log = Ui.Log(folder);
                Assert.Contains("[" + program.Id + "] Critical: Loading of product failed", log);
                Assert.Contains("ProcessId = " + program.Id + ";", log);
                Assert.Contains("Platform: " + Environment.OSVersion.Version, log);
                Assert.Contains("Запуск мастера установки", log);
                Assert.Contains("Работа мастера установки завершена", log);
            }
        }

        [Fact]
        public void Start_WithoutDevExpressBesideIt_LoadsItFromTheResources()
        {
            string folder = NewFolder();
            using (var program = Ui.StartProgram(folder, "", "DevExpress.dll"))
            {
                for (int i = 0; i < 60 && !Ui.Log(folder).Contains("Checking if Sample Product"); i++)
                    program.WaitForExit(1000);
                bool started = !program.HasExited;
                program.Kill();
                Assert.True(started, Ui.Log(folder));
                Assert.Contains("Checking if Sample Product", Ui.Log(folder));
                Assert.False(File.Exists(Path.Combine(folder, "DevExpress.dll")));
            }
        }

        [Fact]
        public void AssemblyResolve_LoadsPackedAssembly_AndRefusesUnknownOne()
        {
            Assembly devExpress = Program.CurrentDomain_AssemblyResolve(null, new ResolveEventArgs("DevExpress, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null"));
            Assert.Equal("DevExpress", devExpress.GetName().Name);
            Assert.NotNull(devExpress.GetType("DevExpress.XtraWizard.WizardControl"));
            Assert.Null(Program.CurrentDomain_AssemblyResolve(null, new ResolveEventArgs("NoSuchAssembly, Version=1.0.0.0")));
        }
    }
}
