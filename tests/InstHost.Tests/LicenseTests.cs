using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DevExpress.XtraEditors;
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

        [Fact]
        public void DemoRegistration_IsRefused_AndSkipRegistersAGeneratedDemoLogin()
        {
            Connect("http://127.0.0.1:" + Port);
            string userId, hiddenLogin;
            ErrCode error;
            UserAreaFunctions.Instance.RegisterDemoUser("user@example.com", "ru-ru", "hash", out userId, out hiddenLogin, out error);
            Assert.Equal(ErrCode.UserAlreadyExists, error);

            Ui.Run(() =>
            {
                var demo = new DemoAuthorizationControl();
                bool authorized = false;
                demo.ClickAuthorize = () => authorized = true;
                typeof(DemoAuthorizationControl).GetMethod("lbSkipAuthorization_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(demo, new object[] { null, EventArgs.Empty });
                Assert.True(authorized);
                Assert.Matches(new Regex(@"^user\d+@demo\.example$"), Ui.Field<TextEdit>(demo, "tbEmail").Text);
            });
        }

        [Fact]
        public void EmptyOrCyrillicEmail_IsRefusedByThePage_WithoutARequest()
        {
            Ui.Run(() =>
            {
                List<string> messages = Ui.AnswerMessageBoxes(DialogResult.OK);
                var demo = new DemoAuthorizationControl();
                bool authorized = false;
                demo.ClickAuthorize = () => authorized = true;
                foreach (string email in new[] { "", "пользователь@почта.рф" })
                {
                    Ui.Field<TextEdit>(demo, "tbEmail").Text = email;
                    typeof(DemoAuthorizationControl).GetMethod("btAuthorize_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(demo, new object[] { null, EventArgs.Empty });
                }
                Assert.False(authorized);
                Assert.Equal(2, messages.Count);
                Assert.All(messages, m => Assert.Equal("Invalid e-mail address. Cyrillic characters and spaces are not allowed.", m));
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
