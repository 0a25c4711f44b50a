using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using InstUniPacker;
using SupportLib;
using Xunit;
using Utils = SupportLib.Utils;

namespace InstHost.Tests
{
    /// <summary>The licence-server stand-in, started once for the tests that talk to it.</summary>
    public class LicenseServerFixture : IDisposable
    {
        public const int Port = 8739;
        public readonly string KeyFile = Path.Combine(Path.GetTempPath(), "insthost-test-" + Guid.NewGuid().ToString("N") + ".key");
        private readonly Process server;

        public LicenseServerFixture()
        {
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "..", "stubs", "LicenseServer", "bin", "Debug", "net48", "LicenseServer.exe");
            server = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" " + Port + " \"" + KeyFile + "\"") { UseShellExecute = false, RedirectStandardOutput = true });
            server.StandardOutput.ReadLine();
        }

        public void Dispose()
        {
            server.Kill();
        }
    }

    /// <summary>Sign-in and demo registration against the licence-server stand-in, which refuses every request.</summary>
    public class LicenseTests : IClassFixture<LicenseServerFixture>, IDisposable
    {
        private const int Port = LicenseServerFixture.Port;
        private readonly string keyFile;

        public LicenseTests(LicenseServerFixture server)
        {
            keyFile = server.KeyFile;
        }

        public void Dispose()
        {
            File.Delete(RequirementsTests.ProductData);
            AppSettings.Instance.LicenseServiceUrl = null;
            AppSettings.Instance.PackerKeyFile = null;
        }

        /// <summary>The web service as the program makes it, pointed at a service URL by the settings.</summary>
        private WebServiceFunctions Connect(string serviceUrl)
        {
            AppSettings.Instance.LicenseServiceUrl = serviceUrl;
            AppSettings.Instance.PackerKeyFile = keyFile;
            var service = new WebServiceFunctions();
            service.Init("ru");
            typeof(UserAreaFunctions).GetField("webService", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(UserAreaFunctions.Instance, service);
            return service;
        }

        [Fact]
        public void Login_IsRefused_WithTheErrorTextOfItsErrCode()
        {
            WebServiceFunctions service = Connect("http://127.0.0.1:" + Port);
            Assert.True(service.Initialized);
            Assert.StartsWith("http://127.0.0.1:" + Port + "/", service.AvailableUrl);

            string userId, hiddenLogin;
            ErrCode error;
            Assert.False(UserAreaFunctions.Instance.IsUserExists("user@example.com", "secret", out userId, out hiddenLogin, out error));
            Assert.Equal(ErrCode.NoSuchUser, error);
            Assert.Equal("Wrong username or password", Utils.ToMessage(error));
        }

        /// <summary>
        /// Goes as a user does to the Support page of a component product with demo registration (RunOnDefault=1);
        /// returns the demo form that the page shows, put there (like every page the support control shows) by the UI thread.
        /// </summary>
        private DemoAuthorizationControl OpenDemoForm(out InstallerWizardForm form)
        {
            Connect("http://127.0.0.1:" + Port);
            File.WriteAllText(RequirementsTests.ProductData, "ProductType=Component\nRunOnDefault=1");
            form = InstallTests.OpenPathPage();
            var support = Ui.Field<MainSupportControl>(form, "mainSupportControl1");
            var panel = Ui.Field<Control>(support, "integrationPanel");
            var shownBy = new List<Thread>();
            panel.ControlAdded += delegate { shownBy.Add(Thread.CurrentThread); };
            Ui.Field<ChoosePathControl>(form, "choosePathControl").Path = Path.Combine(Path.GetTempPath(), "insthost-demo-" + Guid.NewGuid().ToString("N"));
            StartTests.Click(form, "Next >");
            Assert.True(InstallTests.WaitForPage(form, "supportWizardPage"));
            Assert.True(Ui.Pump(() => support.GetCurrentUserControl() is DemoAuthorizationControl));
            Assert.Equal(new[] { Thread.CurrentThread }, shownBy);
            return (DemoAuthorizationControl)support.GetCurrentUserControl();
        }

        private static void ClickLink(DemoAuthorizationControl demo, string name)
        {
            typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Ui.Field<LinkLabel>(demo, name), new object[] { EventArgs.Empty });
        }

        [Fact]
        public void DemoRegistration_OnTheSupportPage_IsRefused_ForTheGeneratedLoginAndTheTypedOne()
        {
            Ui.Run(() =>
            {
                List<string> messages = Ui.AnswerMessageBoxes(DialogResult.OK);
                InstallerWizardForm form;
                DemoAuthorizationControl demo = OpenDemoForm(out form);
                ClickLink(demo, "lbSkipAuthorization");
                Assert.True(Ui.Pump(() => messages.Count == 1));
                Assert.Equal("Такой пользователь уже зарегистрирован. Введите пароль.", messages[0]);
                Assert.True(demo.IsLoginMode);
                Assert.Matches(new Regex(@"^user\d+@demo\.example$"), Ui.Field<TextEdit>(demo, "tbEmail").Text);

                ClickLink(demo, "lbRegister");
                Ui.Field<TextEdit>(demo, "tbEmail").Text = "new.user@example.org";
                StartTests.Click(form, "Continue");
                Assert.True(Ui.Pump(() => messages.Count == 2));
                Assert.Equal(messages[0], messages[1]);
                Assert.Equal("new.user@example.org", Ui.Field<TextEdit>(demo, "tbEmail").Text);
                form.Hide();
                form.Dispose();
            });
        }

        [Fact]
        public void EmptyOrCyrillicEmail_IsRefusedByThePage_WithoutARequest()
        {
            Ui.Run(() =>
            {
                List<string> messages = Ui.AnswerMessageBoxes(DialogResult.OK);
                InstallerWizardForm form;
                DemoAuthorizationControl demo = OpenDemoForm(out form);
                foreach (string email in new[] { "", "иван@пример.рф" })
                {
                    Ui.Field<TextEdit>(demo, "tbEmail").Text = email;
                    StartTests.Click(form, "Continue");
                }
                Assert.Equal(2, messages.Count);
                Assert.All(messages, m => Assert.Equal("Invalid e-mail address. Cyrillic characters and spaces are not allowed.", m));
                Assert.Same(demo, Ui.Field<MainSupportControl>(form, "mainSupportControl1").GetCurrentUserControl());
                form.Hide();
                form.Dispose();
            });
        }

        [Fact]
        public void UnreachableServer_FallsBackToTheDefaultUrl_AndRequestsFail()
        {
            WebServiceFunctions service = Connect("http://127.0.0.1:" + (Port + 1));
            Assert.Equal("http://license-main.example/api/json.php", service.AvailableUrl);
            Assert.Equal("FALSE", service.IsUserExists("user@example.com", "secret"));
        }

        [Fact]
        public void ServerAnswer_CountsAsSignedOnlyWhenTheConfiguredServerKeySignedIt()
        {
            string[] server = new RsaUniPacker((string)null).GenKeysPair().Split(new[] { "<->" }, StringSplitOptions.None);
            string[] forger = new RsaUniPacker((string)null).GenKeysPair().Split(new[] { "<->" }, StringSplitOptions.None);
            File.WriteAllText(keyFile + ".own", server[1]);
            AppSettings.Instance.PackerKeyFile = keyFile + ".own";
            var service = new WebServiceFunctions();
            service.Init("ru");
            var client = Ui.Field<RsaUniPacker>(service, "_decr\u044Bptor");
            string clientKey = System.Text.Encoding.ASCII.GetString(client.EncryptData(""), 0, 512).TrimEnd('\0');

            Assert.True(client.DecryptData(new RsaUniPacker(server[0], new[] { clientKey }).EncryptData("answer")).IsSigned);
            RsaUniPackerResult forged = client.DecryptData(new RsaUniPacker(forger[0], new[] { clientKey }).EncryptData("answer"));
            Assert.Equal("answer", forged.DecriptionResult);
            Assert.False(forged.IsSigned);
        }

        [Fact]
        public void TraceRequests_WritesTheRequestsToTheLog()
        {
            WebServiceFunctions service = Connect("http://127.0.0.1:" + Port);
            service.NeedTraceRequests = true;
            string login = "trace" + Guid.NewGuid().ToString("N") + "@example.com";
            service.IsUserExists(login, "secret");
            string log = File.ReadAllText(InstInterface.Logger.LogFileName);
            Assert.Contains("TraceRequest: Login: " + login, log);
            Assert.Contains("TraceRequest: Response: Error_IsUserExists:no such user", log);
        }
    }
}
