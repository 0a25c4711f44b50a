using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace InstHost.Tests
{
    /// <summary>/ACTIVATEHARDWARE: Program.ActivateHardwareAndRun and HelperActions.</summary>
    public class ActivationTests
    {
        [Fact]
        public void ActivateHardware_FromAFolderWithTooFewParts_LogsWrongStart()
        {
            string log = InstInterface.Logger.LogFileName;
            long before = File.Exists(log) ? new FileInfo(log).Length : 0;
            typeof(Program).GetMethod("ActivateHardwareAndRun", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            string written;
            using (var reader = new StreamReader(log))
            {
                reader.BaseStream.Seek(before, SeekOrigin.Begin);
                written = reader.ReadToEnd();
            }
            Assert.Contains("Неверные параметры запуска программы", written);
        }

        [Fact]
        public void ActivateHardware_ForAProductNotRegistered_SaysSoAndFails()
        {
            bool activated = true;
            List<string> messages = null;
            Ui.Run(() =>
            {
                messages = Ui.AnswerMessageBoxes(DialogResult.OK);
                activated = HelperActions.ActivateHardwareAndReloadLicenses("ru", "No Such Product", "1.0.0");
            });
            Assert.False(activated);
            Assert.Equal("Продукт No Such Product (ru, версия 1.0.0) не зарегистрирован на этом компьютере. Переустановите продукт.", Assert.Single(messages));
        }
    }
}
