using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraWizard;
using InstInterface.Requirements;
using Microsoft.Win32;
using Xunit;

namespace InstHost.Tests
{
    /// <summary>The requirements page, the restart it offers, and Program.ExtremeRun's repeated-start check.</summary>
    public class RequirementsTests : IDisposable
    {
        internal static readonly string ProductData = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "InstProduct.ini");

        public void Dispose()
        {
            File.Delete(ProductData);
            Registry.CurrentUser.DeleteSubKeyTree(@"Software\286", false);
        }

        private static bool ExtremeRun()
        {
            return (bool)typeof(Program).GetMethod("ExtremeRun", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
        }

        private static void StoreStartTime(DateTime time)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\286"))
                key.SetValue("2005872332", time.ToBinary());
        }

        private static InstallerWizardForm OpenRequirements()
        {
            InstallerWizardForm form = StartTests.CreateMainForm();
            form.Show();
            Assert.True(InstallTests.WaitForPage(form, "welcomeWizardPage1"));
            StartTests.Click(form, "Next >");
            StartTests.Click(form, "Next >");
            Ui.Field<DevExpress.XtraEditors.CheckEdit>(Ui.Field<TermsOfServicesControl>(form, "termsOfServicesControl1"), "checkEdit").Checked = true;
            StartTests.Click(form, "Next >");
            return form;
        }

        [Fact]
        public void UnmetRequirement_IsShownAsMissing_AndThePageHolds()
        {
            File.WriteAllText(ProductData, "MinOSVersion=Windows7");
            Ui.Run(() =>
            {
                InstallerWizardForm form = OpenRequirements();
                var requirements = Ui.Field<RequirementsControl>(form, "potentiallyInstalledProductsControl");
                Assert.True(Ui.Pump(() => requirements.Requirements.Count == 2 && Ui.Field<DevExpress.XtraGrid.GridControl>(requirements, "gridRequirements").Visible));
                Assert.False(requirements.SystemPassed);
                Ui.Pump(() => false, 1000);
                Assert.True(InstallTests.WaitForPage(form, "requirementsWarningWizardPage"));
                Assert.True(InstallTests.Page(form, "requirementsWarningWizardPage").AllowNext);
                var rows = (System.Collections.IList)Ui.Field<DevExpress.XtraGrid.GridControl>(requirements, "gridRequirements").DataSource;
                Assert.Equal("Требуется Windows 7 или новее", rows[0].GetType().GetProperty("Text").GetValue(rows[0]));
                form.Hide();
                form.Dispose();
            });
        }

        [Fact]
        public void RestartRequest_IsRecorded_AndTheNextStartIsRefused()
        {
            File.WriteAllText(ProductData, "NeedReboot=1");
            string requests = Path.Combine(Path.GetTempPath(), "InstHost-shutdown-request.txt");
            int before = File.Exists(requests) ? File.ReadAllLines(requests).Length : 0;
            Ui.Run(() =>
            {
                List<string> questions = Ui.AnswerMessageBoxes(DialogResult.Yes);
                InstallerWizardForm form = OpenRequirements();
                Assert.True(Ui.Pump(() => questions.Count == 2));
                Assert.StartsWith("Для продолжения установки необходимо перезагрузить компьютер.", questions[0]);
                Assert.True(InstallTests.WaitForPage(form, "doneWizardPage"));
                form.Hide();
                form.Dispose();
            });
            string[] lines = File.ReadAllLines(requests);
            Assert.Equal(before + 1, lines.Length);
            Assert.Contains("reboot=1", lines[lines.Length - 1]);

            Ui.Run(() =>
            {
                List<string> messages = Ui.AnswerMessageBoxes(DialogResult.OK);
                Assert.True(ExtremeRun());
                Assert.StartsWith("С данного компьютера уже запускался процесс установки", messages[0]);
            });
        }

        [Fact]
        public void ExtremeRun_GoesOnWithoutStoredTime_OrWithOneBeforeTheBoot()
        {
            Registry.CurrentUser.DeleteSubKeyTree(@"Software\286", false);
            Assert.False(ExtremeRun());

            StoreStartTime(DateTime.Now.AddMilliseconds(-Environment.TickCount).AddMinutes(-5));
            Assert.False(ExtremeRun());
            Assert.Null(Registry.CurrentUser.OpenSubKey(@"Software\286").GetValue("2005872332"));
        }

        [Fact]
        public void MinOSVersion_IsAvailableOnlyOnWindowsOfThatVersionOrNewer()
        {
            var names = new Dictionary<MinOSVersionRequirement.OSNamesEnum, Version>
            {
                { MinOSVersionRequirement.OSNamesEnum.WindowsXP, new Version(5, 1) },
                { MinOSVersionRequirement.OSNamesEnum.WindowsVista, new Version(6, 0) },
                { MinOSVersionRequirement.OSNamesEnum.Windows7, new Version(6, 1) },
                { MinOSVersionRequirement.OSNamesEnum.Windows8, new Version(6, 2) },
                { MinOSVersionRequirement.OSNamesEnum.Windows10, new Version(10, 0) }
            };
            foreach (var pair in names)
            {
                var requirement = new MinOSVersionRequirement { Version = pair.Key };
                requirement.Define();
                bool expected = Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version >= pair.Value;
                Assert.Equal(expected, requirement.IsAvailable);
                Assert.Contains(pair.Key.ToString().Replace("Windows", "Windows "), requirement.Name);
            }
        }
    }
}
