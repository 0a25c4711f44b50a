using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using DevExpress.XtraWizard;
using SupportLib.Services;
using Xunit;

namespace InstHost.Tests
{
    /// <summary>/TESTSYSTEM: commands over the installer service pipe, and the test page after an install.</summary>
    public class ServiceTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "insthost-service-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            new InstallTests().Dispose();
        }

        /// <summary>Sends one command with stubs/win32/pipe_client.py, as a client of the program's pipe does; returns the answer.</summary>
        private static string Send(string program, string command, string argument = "")
        {
            string client = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "..", "stubs", "win32", "pipe_client.py");
            var start = new ProcessStartInfo("python3", "\"" + client + "\" " + command + " " + argument) { UseShellExecute = false, RedirectStandardOutput = true };
            start.EnvironmentVariables["TMPDIR"] = Path.Combine(program, "tmp");
            for (int i = 0; i < 30; i++)
                using (Process sender = Process.Start(start))
                {
                    string answer = sender.StandardOutput.ReadToEnd().Trim();
                    sender.WaitForExit();
                    if (sender.ExitCode == 0)
                        return answer;
                    System.Threading.Thread.Sleep(1000);
                }
            return null;
        }

        private static void WaitForLog(string program, string text)
        {
            for (int i = 0; i < 30 && !Ui.Log(program).Contains(text); i++)
                System.Threading.Thread.Sleep(500);
            Assert.Contains(text, Ui.Log(program));
        }

        /// <summary>Starts the program with /TESTSYSTEM and waits until its wizard shows the welcome page.</summary>
        private Process StartTestSystem()
        {
            Process program = Ui.StartProgram(folder, "/TESTSYSTEM");
            WaitForLog(folder, "Checking if Sample Product");
            for (int i = 0; i < 60 && Ui.Xdotool("search --onlyvisible --name \"Welcome to Setup\"") != 0; i++)
                System.Threading.Thread.Sleep(500);
            return program;
        }

        [Fact]
        public void StepStepFinish_MovesTwoPagesAndCloses()
        {
            using (Process program = StartTestSystem())
            {
                Assert.Equal("ACK", Send(folder, "Step"));
                WaitForLog(folder, "Selected page changing to Installation Settings");
                Assert.Equal("ACK", Send(folder, "Step"));
                WaitForLog(folder, "Selected page changing to Terms Of Services");
                Assert.Equal("ACK", Send(folder, "Finish"));
                for (int i = 0; i < 10 && !Ui.Log(folder).Contains("Final page reached"); i++)
                {
                    Ui.PressReturn();
                    System.Threading.Thread.Sleep(1000);
                }
                Assert.Contains("User close form", Ui.Log(folder));
                Assert.Equal("ACK", Send(folder, "Finish"));
                Assert.True(program.WaitForExit(30000));
            }
        }

        [Fact]
        public void UnknownCommand_IsAnsweredAndIgnored()
        {
            using (Process program = StartTestSystem())
            {
                Assert.Equal("ACK", Send(folder, "NoSuchCommand"));
                WaitForLog(folder, "Не смог выполнить команду NoSuchCommand");
                Assert.DoesNotContain("Selected page changing", Ui.Log(folder));
                Assert.False(program.HasExited);
                program.Kill();
            }
        }

        [Fact]
        public void SecondStart_WhileThePipeIsTaken_ReportsItAndDoesNotSpin()
        {
            using (Process first = StartTestSystem())
            {
                var start = new ProcessStartInfo("mono", "\"" + Path.Combine(folder, "InstHost.exe") + "\" /TESTSYSTEM") { UseShellExecute = false };
                start.EnvironmentVariables["TMPDIR"] = Path.Combine(folder, "tmp");
                using (Process second = Process.Start(start))
                {
                    WaitForLog(folder, "Не смог создать канал, код ошибки: 231");
                    TimeSpan used = second.TotalProcessorTime;
                    System.Threading.Thread.Sleep(3000);
                    Assert.True(second.TotalProcessorTime - used < TimeSpan.FromSeconds(1));
                    second.Kill();
                }
                Assert.Equal("ACK", Send(folder, "NoSuchCommand"));
                first.Kill();
            }
        }

        [Fact]
        public void ChooseAllProductsAndInsertPath_SelectTheProductAndFillThePath()
        {
            Ui.Run(() =>
            {
                InstallerWizardForm form = StartTests.CreateMainForm();
                form.Show();
                Assert.True(InstallTests.WaitForPage(form, "welcomeWizardPage1"));
                StartTests.Click(form, "Next >");
                var products = Ui.Field<ProductListControl>(form, "productListControl");
                Ui.Field<DevExpress.XtraEditors.ListBoxControl>(products, "productListBoxControl").SelectedIndex = -1;
                products.ProductsSelected.Clear();

                InstallerService.Instance.ExecuteCommand("ChooseAllProducts");
                Assert.True(Ui.Pump(() => products.ProductsSelected.Count == 1));
                InstallerService.Instance.ExecuteCommand("insertpath", folder);
                Assert.True(Ui.Pump(() => Ui.Field<ChoosePathControl>(form, "choosePathControl").Path == folder));
                Assert.True(Ui.Pump(() => InstallerService.Instance.ExecutedCommand == InstallerServiceCommand.None));
                form.Hide();
                form.Dispose();
            });
        }

        [Fact]
        public void TestPage_AfterInstall_TestsTheProductAndGoesToTheReport()
        {
            Ui.Run(() =>
            {
                InstallerWizardForm form = InstallTests.OpenPathPage();
                Ui.Field<ChoosePathControl>(form, "choosePathControl").Path = folder;
                StartTests.Click(form, "Next >");
                Assert.True(InstallTests.WaitForPage(form, "shortcutsWizardPage"));
                StartTests.Click(form, "Next >");
                StartTests.Click(form, "Next >");
                Assert.True(InstallTests.WaitForPage(form, "testingWizardPage"));
                StartTests.Click(form, "&Test");
                var test = Ui.Field<TestInstalledSoftwareControl>(form, "testInstalledSoftwareControl");
                Assert.True(Ui.Pump(() => test.OperationText == "Тест пройден"));
                Assert.True(InstallTests.WaitForPage(form, "doneWizardPage"));
                StartTests.Click(form, "Finish");
            });
        }
    }
}
